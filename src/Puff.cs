/*
 * Animates a pooled puff's scale frame by frame in two phases and returns it to the pool through
 * PoolManager. resetPoolable sets the start scale, the deadline, a random yaw and the overshoot
 * sign, and it must run before Update animates. makePuff does this through doPuff. The other
 * factories only take an instance by pool name and place it. The puff is unmade when its animation
 * finishes or when m_puffTime runs out.
 */
using System;
using UnityEngine;

public class Puff : Poolable
{
  public  bool                    m_isSpinner         = false,
                                  m_doesScale         = true,
                                  m_rough             = true;
  public Renderer         subObjectRenderer;

  public float                    m_targetScale       = 0.98f;
  public float                    m_startScale        = 1.0f;

  public float                    m_puffTime          = 20f;

  float                   _initialDistance;

  /// <summary>
  /// The sign is +1 when the puff grows toward the target and -1 when it shrinks; m_rough false
  /// inverts it, flipping the direction of the wobble.
  /// </summary>
  int                     _sign               = 1;
  float                   _velo               = 1f;
  float                   _counter;
  float                   _outScale           = 1f;
  public float                    m_Speed             = 4f;

  bool                    _finished           = false;
  bool                    _ticked             = false;
  float                   _endTime;

  void Update()
  {
    // This deadline also removes puffs with m_doesScale off, which would otherwise never be
    // unmade.
    if (Time.time > _endTime)
    {
        PoolManager.unMake(gameObject);
    }
    else
    if (m_doesScale)
    {
      if (m_isSpinner)
      {
        _outScale += (2 * m_startScale - _outScale) * Time.deltaTime;
        transform.localEulerAngles = new Vector3 (0, transform.localEulerAngles.y + Time.deltaTime, 0f);
      }

      if(!_finished)
      {
      if(!_ticked)
      {
        // Phase one adds m_Speed degrees per frame, not per second; at the default of 4 it passes
        // 90 on frame 23 and is clamped.
        _counter += m_Speed;
        if (_counter > 90f)
        {
          _ticked = true;
          _counter = 90f;
          _velo = 10f * m_Speed;
        }

        float easing = (Mathf.Cos(_counter * Mathf.Deg2Rad) );
        float remaining = easing * _initialDistance;
        // cos falls from 1 to 0, so the scale eases from m_startScale to m_targetScale, which is 1
        // down to 0.98 with the defaults.
        _outScale = m_targetScale - (remaining) ;
      }
      else
      {
        _counter += 2 * m_Speed;
        _velo *= 0.94f;

        // Phase two is a decaying wobble around the target: at speed 4 it takes 45 frames from 90
        // to 450 degrees, with an amplitude that starts at 40 and shrinks by 6% per frame, and it
        // ends where cos is zero, so the scale lands on the target.
        _outScale = m_targetScale + (Mathf.Cos(_counter * Mathf.Deg2Rad) * _velo * _sign);

        if (_counter >= 450f)
        {
          _counter = 450;
          _finished = true;

        }

      }

       // Scale is kept in hundredths, so a value of 1 gives a local scale of 0.01.
       transform.localScale = Vector3.one * (_outScale) * .01f;
      }
      else
      {
        // This runs the frame after phase two finishes, so the settled scale is shown once before
        // the puff is returned.
        PoolManager.unMake(gameObject);
      }

    }
  }

  override public void resetPoolable()
  {
    base.resetPoolable();

    _outScale =  m_startScale;

    transform.localScale = Vector3.one * (_outScale) * .01f;
    _endTime = Time.time + m_puffTime;

     transform.eulerAngles = new Vector3(0f, UnityEngine.Random.value * 360f, 0f);
    _velo = 0f;
    _counter = 0;
    _initialDistance = ( m_targetScale - m_startScale);
    if (_initialDistance < 0)
    {
      _sign = -1;
    }
    else
    {
      _sign = 1;
    }

    if (!m_rough)
    {
      _sign *= -1;
    }

    _ticked = false;
    _finished = false;
  }

  static float rVal()
  {
    // Uniform in roughly ±0.62; makeManyPuffs scales this offset by inScale.
    return (UnityEngine.Random.value - .5f ) * 1.24f;
  }

  static Vector3 rVec()
  {
    return new Vector3(rVal(), rVal(), rVal());
  }
  static public void makeManyPuffs(Vector3 inPos, float inScale = 2)
  {


    for(int i = 0; i < 4; i ++)
    {
        makePuff(inPos + rVec() * inScale);
    }

  }


  static public void makePuff(Vector3 inPos)
  {
    GameObject go0 = PoolManager.make("puff_sphere");
    go0.transform.position = inPos;
    Puff p = go0.GetComponent<Puff>();
    p.doPuff(inPos);
  }

  static public void makeSphere( Vector3 inPos,Vector3 inRotation)
  {
    GameObject go0 = PoolManager.make("puff_sphere");
    go0.transform.position = inPos;
    go0.transform.localEulerAngles = inRotation;

  }

  static public void makeCone( Vector3 inPos,Vector3 inRotation)
  {
    GameObject go0 = PoolManager.make("puff_cone");
    go0.transform.position = inPos;
    go0.transform.localEulerAngles = inRotation;
  }

  static public void makeWide( Vector3 inPos,Vector3 inRotation)
  {
    GameObject go0 = PoolManager.make("puff_wide");
    go0.transform.position = inPos;
    go0.transform.localEulerAngles = inRotation;
  }

  static public void makeExplosion(Vector3 inPos, Vector3 inRotation)
  {
    GameObject go0 = PoolManager.make("puff_sphere");
    go0.transform.position = inPos;
    go0.transform.localEulerAngles = inRotation;

  }

  public void doPuff(Vector3 inPos)
  {
    resetPoolable();
  }
}
