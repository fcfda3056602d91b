/*
 * Shows star progress and prepares fly-to data for a star moving into one of the star slots.
 * PrepareDataToAnimate builds a curve from a given start transform to the chosen star slot. It
 * points the shared _inputPointA at that start, so each call overwrites the previous start point.
 */
using System.Collections.Generic;
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.AtoB;
using UnityEngine;

namespace Game.Scripts.UI
{
  public class TileProgressView : MonoBehaviour,ITileProgressView
  {

    [SerializeField] private StarComponent _starComponent;
    [SerializeField] private StarProgression _starsProgress;
    [SerializeField] private Canvas _mainCanvas;
    [SerializeField] private BesierPointInput _inputPointA;
    [SerializeField] private MotionPresetScriptable _motionPreset;
    [SerializeField] private GameObject _starObject;

    /// <summary>
    /// Built fresh on every read: one entry per StarView, each on the main canvas, in the
    /// component's order.
    /// </summary>
    private List<BesierPointInput> StarInputs
    {
      get
      {
        List<BesierPointInput> starPoints = new List<BesierPointInput>();
        foreach (StarView starView in _starComponent.StarViews)
        {
          BesierPointInput input = new BesierPointInput();
          input.Point = starView.transform;
          input.Canvas = _mainCanvas;
          starPoints.Add(input);
        }
        return starPoints;
      }
    }

    /// <summary>
    /// starIndex must be within the StarViews count. The result moves one copy of _starObject, with
    /// null motion data when no preset is assigned.
    /// </summary>
    public AtoBDataExtended PrepareDataToAnimate(int starIndex, Transform startFlyPlace)
    {
      _inputPointA.Point = startFlyPlace;
      BesierPointInput pointB = StarInputs[starIndex];
      return new AtoBDataExtended()
      {
        segment = AtoBUtiles.CalculateSegment( _inputPointA, pointB, Camera.main, 5f),
        count = 1,
        movingObject = _starObject,
        motionData = _motionPreset == null ? null : _motionPreset.Data
      };
    }

    /// <summary>
    /// The amount is passed straight to SetActiveStars together with the animate flag.
    /// </summary>
    public void AddStars(int amount, bool animate = false)
    {
      _starComponent.SetActiveStars(amount, animate, 0);
    }

    public void SetStarsProgress(float value)
    {
      _starsProgress.SetProgress(value);
    }
    
    public void SetActive(bool isActive)
    {
      gameObject.SetActive(isActive);
    }

  }
}
