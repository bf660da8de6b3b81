/*
 * Plays a star that rises, arcs to a destination and bursts, then calls back. Each call spawns its
 * own star, show effect and hide effect as NGUI children. The timeline runs as follows: rise over
 * 0.5 s, arc from 0.5 s to 1.0 s, shrink from 0.7 s, callback and burst on arrival. The show
 * effect is destroyed at 1.5 s, and the star and burst at 2 s. Stars are kept in list so that
 * OnDisable can destroy any still in flight.
 */
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections.Generic;

public class PrizeUpgradeEffect : MonoBehaviour
{
	#region Property
	
	[SerializeField] private GameObject starPrefab;
	
	[SerializeField] private GameObject fx_ShowStar;
	
	[SerializeField] private GameObject fx_HideStar; 
    #endregion Property

	#region Process

	private List<GameObject> list;

    #endregion Process


	public void DoPrizeUpgradeEffect(Vector3 original, Vector3 destination, Action onComplate)
    {
		if (list == null)
		{
			list = new List<GameObject>();
		}

		var star = NGUITools.AddChild(gameObject, starPrefab);

		star.SetActive(false);

		var showStar = NGUITools.AddChild(gameObject, fx_ShowStar);

		showStar.SetActive(false);

		var hideStar = NGUITools.AddChild(gameObject, fx_HideStar);

		hideStar.SetActive(false);

		list.Add(star);
		star.transform.localPosition = original;
		// From here on, original holds the raised point. It is both the rise target and the start
		// of the arc.
		original = original + 100f * Vector3.up;
		showStar.transform.localPosition = original;
		showStar.SetActive(true);
		star.SetActive(true);
		star.transform.DOLocalMoveY(original.y, 0.5f);
		star.transform.FindChild("Graphic").localScale = Vector3.zero;
		star.transform.FindChild("Graphic").DOScale(5f, 0.5f).SetEase(Ease.OutBack);

		MonoBehaviourProxy.ExecuteAfterDelay(1.5f, () =>
		{
			Destroy(showStar);
		});

		var path = new Vector3[3];
		path[0] = original;

		var d = destination - original;
		// The cross product with forward gives a unit vector perpendicular to the travel direction
		// in the XY plane. The arc's middle point is the midpoint pushed 100 units along that
		// vector.
		var vector = Vector3.Cross(d, Vector3.forward).normalized;
		path[1] = (original + destination) / 2 + vector * 100;
		path[2] = destination;

		star.transform.DOLocalPath(path, 0.5f, PathType.CatmullRom, PathMode.Full3D, 10)
			.SetEase(Ease.Linear)
			.OnComplete(() =>
			{
				hideStar.transform.localPosition = star.transform.localPosition;
				hideStar.SetActive(true);
				onComplate();
			}).SetDelay(0.5f);
		star.transform.FindChild("Graphic").DOScale(1f, 0.3f).SetDelay(0.7f);

		// The star is removed from list before it is destroyed, so OnDisable does not destroy it a
		// second time.
		MonoBehaviourProxy.ExecuteAfterDelay(2f, () =>
		{
			Destroy(hideStar);
			list.Remove(star);
			Destroy(star);
		});
    }

	private void OnDisable()
	{
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				Destroy(list[i]);
			}

			list.Clear();
		}
	}
}
