using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class BezierPath : MonoBehaviour
{
    #region INSPECTOR VARIABLES
    [Range(3, 40)]
    [SerializeField]
    private int m_num_points = 3;

    [SerializeField] 
    private Vector3[] m_points;

    [SerializeField]
    private List<Transform> m_transforms;

    [SerializeField]
    private Transform m_target;

    [SerializeField]
    private bool m_look_at_path;

    [SerializeField]
    private float m_duration;

    [SerializeField]
    private ParticleSystem trailFX;

    [SerializeField]
    private Vector3 m_jitter_start = Vector3.zero, m_jitter_waypoints = Vector3.zero, m_jitter_end = Vector3.zero;
    #endregion

    #region PUBLIC VARIABLES
    private Options m_options = new Options();

    public bool Playing { get; private set; }

    public float Duration
    {
        get { return m_options.Duration <= 0f ? m_duration : m_options.Duration; }
    }

    public Vector3[] Points
    {
        get { return m_points; }
        set
        {
            m_points = value;
            m_num_points = m_points.Length;
            this.refresh_transforms();
        }
    }

    public Transform Target
    {
        get { return m_target; }
        set { m_target = value; }
    }
    #endregion

    #region PUBLIC FUNCTION
    public void validate_jitter()
    {
        MathHelper.abs(ref m_jitter_start);
        MathHelper.abs(ref m_jitter_waypoints);
    }

    public void validate_transforms(bool use_transforms = true)
    {
        if (m_points != null && m_transforms != null && m_num_points == m_transforms.Count)
        {
            return;
        }

        m_transforms = new List<Transform>();
        m_transforms.AddRange(this.GetComponentsInChildren<Transform>(true));
        m_transforms.Remove(this.transform);
        for (int i = 0; i < m_transforms.Count; ++i)
        {
            if (m_transforms[i].name.IndexOf("ControlPoint") != 0 ||
                m_transforms[i].GetComponent<BezierControlPoint>() == null)
            {
                DestroyImmediate(m_transforms[i].gameObject);
            }
        }
        m_transforms.RemoveAll(x => x == null);
        m_transforms.Sort(delegate(Transform x, Transform y) { return x.name.CompareTo(y.name); });
        for (int i = m_num_points; i < m_transforms.Count; ++i)
        {
            DestroyImmediate(m_transforms[i].gameObject);
        }
        m_transforms.RemoveAll(x => x == null);
        for (int i = 0; i < m_num_points; ++i)
        {
            if (i >= m_transforms.Count)
            {
                GameObject bcp = new GameObject("ControlPoint" + i.ToString("00"));
                bcp.transform.parent = this.transform;
                bcp.transform.reset_locals();
                bcp.AddComponent<BezierControlPoint>().BezierPath = this;
                m_transforms.Add(bcp.transform);
            }
        }
    }

    public Vector3 get_position(float t)
    {
        Vector3 position = Vector3.zero, direction = Vector3.zero;
        this.evaluate(t, out position, out direction);
        return position;
    }

    private void OnValidate()
    {
        this.refresh_points();
        if (trailFX != null)
        {
            trailFX.gameObject.SetActive(false);
        }
    }

    public void refresh_points()
    {
        m_points = new Vector3[m_num_points];
        for (int i = 0; i < m_num_points; ++i)
        {
            m_transforms[i].localScale = Vector3.one;
            m_transforms[i].localRotation = Quaternion.identity;
            m_points[i] = m_transforms[i].transform.localPosition;
        }
    }

    public void refresh_transforms()
    {
        this.validate_transforms();
        for (int i = 0; i < m_num_points; ++i)
        {
            m_transforms[i].localScale = Vector3.one;
            m_transforms[i].localRotation = Quaternion.identity;
            m_transforms[i].transform.localPosition = m_points[i];
        }
    }

    public void reset_to_beginning(Options bezier_params)
    {
        m_options = bezier_params;

        refresh_start();      // this will ensure that we are at least positioned correctly at the start if the BezierPath's GameObject is kept alive
        this.refresh_end();
        evaluate(0f);

        if (trailFX != null)
        {
            trailFX.gameObject.SetActive(true);
        }
    }

    public void play(Options bezier_params)
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        this.reset_to_beginning(bezier_params);
        this.StartCoroutine(play_coroutine());
    }
    #endregion

    #region PRIVATE FUNCTION
    private void apply_waypoint_jitter()
    {
        if (m_jitter_waypoints == Vector3.zero && m_options.JitterWaypoints == Vector3.zero)
        {
            return;
        }
        for (int i = 1; i < m_num_points - 1; ++i)
        {
            m_points[i] = m_transforms[i].transform.localPosition;
            if (m_options.JitterWaypoints != Vector3.zero)
            {
                MathHelper.jitter(ref m_points[i], m_options.JitterWaypoints);
            }
            else if (m_jitter_waypoints != Vector3.zero)
            {
                MathHelper.jitter(ref m_points[i], m_jitter_waypoints);
            }
        }
    }

    private void refresh_start()
    {
        if (m_options.Start != null)
        {
            Transform transform = m_options.Start as Transform;
            if (transform != null)
            {
                m_points[0] = this.transform.InverseTransformPoint(transform.position);
            }
            else if (m_options.Start is Vector3?)
            {
                m_points[0] = this.transform.InverseTransformPoint((m_options.Start as Vector3?).Value);
            }
        }
        if (Playing)
        {
            if (m_options.JitterStart != Vector3.zero)
            {
                MathHelper.jitter(ref m_points[0], m_options.JitterStart);
            }
            else if (m_jitter_start != Vector3.zero)
            {
                MathHelper.jitter(ref m_points[0], m_jitter_start);
            }
        }
    }

    private void refresh_end()
    {
        if (m_options.End == null)
        {
            return;
        }
        else
        {
            Transform transform = m_options.End as Transform;
            if (transform != null)
            {
                m_points[m_points.Length - 1] = this.transform.InverseTransformPoint(transform.position);
            }
            else if (m_options.End is Vector3?)
            {
                m_points[m_points.Length - 1] = this.transform.InverseTransformPoint((m_options.End as Vector3?).Value);
            }
        }
        if (Playing)
        {
            if (m_options.JitterEnd != Vector3.zero)
            {
                MathHelper.jitter(ref m_points[m_points.Length - 1], m_options.JitterEnd);
            }
            else if (m_jitter_end != Vector3.zero)
            {
                MathHelper.jitter(ref m_points[m_points.Length - 1], m_jitter_end);
            }
        }
    }

    private IEnumerator play_coroutine()
    {
        Playing = true;
        m_options.execute_on_play_event();

        refresh_start();
        this.apply_waypoint_jitter();

        float t = m_options.T_Start ?? 0f;
        float t_end = m_options.T_End ?? 1f;
        float dt = 1f / (Duration <= 0f ? 1f : Duration);

        do
        {
            evaluate(t);
            t += Time.deltaTime * dt;
            yield return null;
        } while (t < t_end);
        evaluate(t_end);

        gameObject.SetActive(false);
        Playing = false;

        if (trailFX != null)
        {
            trailFX.gameObject.SetActive(false);
        }

        m_options.execute_on_finished_event();
        m_options = new Options();
    }

    private void evaluate(float t)
    {
        if (m_target == null)
        {
            return;
        }

        Vector3 position = Vector3.zero, direction = Vector3.zero;
        this.evaluate(t, out position, out direction);
        m_target.localPosition = position;
        
        if (m_look_at_path || m_options.LookAtPath)
        {
            m_target.rotation = Quaternion.LookRotation(direction);
        }
        else if(m_options.FaceNextPoint)
        {
            var localScale = m_target.localScale;
            m_target.localScale = new Vector3(Mathf.Abs(localScale.x) * (direction.x >= 0f ? 1 : -1), localScale.y, localScale.z);
        }
    }

    private void evaluate(float raw_t, out Vector3 position, out Vector3 direction)
    {
        float t = raw_t;
        raw_t *= m_points.Length;
        int index = Mathf.Clamp(Mathf.FloorToInt(raw_t), 0, m_points.Length - 1);
        float raw_t_alt = raw_t - index;
        Vector3 start = Vector3.zero, end = Vector3.zero, control = Vector3.zero;

        if (m_options.justLinear)
        {
            start = m_points[0];
            end = m_points[m_points.Length - 1];

            position = Vector3.Lerp(start, end, t);
            direction = (end - start);
            return;

        }

        if (index == 0)
        {
            start = m_points[0];
            end = (m_points[1] + m_points[0]) * 0.5f;
            position = Vector3.Lerp(start, end, raw_t_alt);
            direction = (end - start);
        }
        else if (index == m_points.Length - 1)
        {
            int idx = m_points.Length - 1;
            start = (m_points[idx - 1] + m_points[idx]) * 0.5f;
            end = m_points[idx];
            position = Vector3.Lerp(start, end, raw_t_alt);
            direction = (end - start);
        }
        else
        {

            if (m_options.IsEndMoving && index == m_num_points - 2)
            {
                refresh_end();
            }

            start = (m_points[index - 1] + m_points[index]) * 0.5f;
            end = (m_points[index + 1] + m_points[index]) * 0.5f;
            control = m_points[index];

            position = bezier_interpolate(start, end, control, raw_t_alt);
            direction = bezier_direction(start, end, control, raw_t_alt);
        }
    }

    private Vector3 bezier_direction(Vector3 start, Vector3 end, Vector3 control, float t)
    {
        Vector3 direction = (2 * start - 4 * control + 2 * end) * t + 2 * control - 2 * start;
        return direction;
    }

    private Vector3 bezier_interpolate(Vector3 start, Vector3 end, Vector3 control, float t)
    {
        float u = 1f - t;
        return u * u * start +
            2f * u * t * control +
            t * t * end;
    }
    #endregion

    #region INNER CLASS
    [Serializable]
    public struct Options
    {

        public object Start;
        public object End;
        public Vector3 JitterStart;
        public Vector3 JitterWaypoints;
        public Vector3 JitterEnd;
        public float? T_Start;
        public float? T_End;
        public float Duration;
        public bool IsEndMoving;
        public bool FaceNextPoint;
        public bool LookAtPath;
        public bool justLinear;

        public event Action OnPlayEvent;
        public event Action OnFinishedEvent;

        internal void execute_on_play_event()
        {
            if (OnPlayEvent != null) OnPlayEvent();
        }

        internal void execute_on_finished_event()
        {
            if (OnFinishedEvent != null) OnFinishedEvent();
        }
    }
    #endregion
}
