/*
 * Chooses between two bezier control-point paths by the target's height against the choreography
 * origin, then runs the base fly-off; both paths come from the bezier's initial points.
 */
using UnityEngine;

public class FlyoffTextUp : FlyoffBase
{
  #region Local Variables

  protected Vector3[] m_path_default; //+x, +y
  protected Vector3[] m_path_shifted; //-x, +y

  #endregion

  #region Logic

  public override void play(Options options)
  {
    // Built lazily before Points is reassigned, so both copies start from the authored points.
    if (m_path_default == null)
      build_paths();

    var target_trans = options.BezierOptions.End as Transform;
    if (this is FlyoffTextDown)
    {
      // FlyoffTextDown.play has chosen its path already
    }
    else if (target_trans != null && target_trans.position.y <= options.ChoreographyOrigin.transform.position.y + options.ChoreographyOriginOffset.y)
    {
      m_bezier.Points = m_path_shifted;
    }
    else
    {
      m_bezier.Points = m_path_default;
    }
    base.play(options);
  }

  protected void build_paths()
  {
    // E.g. first (0,0,0) and last (2,3,0) give (-2,-3,0), so the shifted path's last point lands
    // on the original first.
    var difference = m_bezier.Points[0] - m_bezier.Points[m_bezier.Points.Length - 1];
    m_path_default = new Vector3[m_bezier.Points.Length];
    m_path_shifted = new Vector3[m_bezier.Points.Length];
    for (int i = 0; i < m_bezier.Points.Length; ++i)
    {
      m_path_default[i] = m_bezier.Points[i];
      m_path_shifted[i] = m_bezier.Points[i] + difference;
    }
  }
  #endregion
}
