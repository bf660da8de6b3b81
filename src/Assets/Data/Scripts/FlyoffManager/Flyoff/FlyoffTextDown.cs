/*
 * Mirrors FlyoffTextUp with the test reversed: the shifted path is used when the end transform
 * sits at or above the origin's y plus offset.
 */
using UnityEngine;

public class FlyoffTextDown : FlyoffTextUp
{
  #region Logic

  public override void play(Options options)
  {
    if (m_path_default == null)
      build_paths();

    var target_trans = options.BezierOptions.End as Transform;
    if (target_trans != null && target_trans.position.y >= options.ChoreographyOrigin.transform.position.y + options.ChoreographyOriginOffset.y)
    {
      m_bezier.Points = m_path_shifted;
    }
    else
    {
      m_bezier.Points = m_path_default;
    }
    base.play(options);
  }

  #endregion
}
