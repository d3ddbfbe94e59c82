/*
 * Records a mouse-drawn stroke in a LineRenderer and turns closed loops into selections. Each
 * Update starts a stroke on press, adds a point once the pointer moves far enough, ends on
 * release, then tests whether the newest segment closes the loop. A loop closes when its end
 * crosses an earlier segment or comes near the start while drawing, or when the button is released
 * near the start. A closed loop is drawn and tested by PhysicsShapeCreator, and the fish it
 * catches go to GameLogic.FishSelected.
 */
using Assets.Game.Scripts.Logic;
using Assets.Game.Scripts.Shape;
using UnityEngine;

public class ShapeDrawingController : MonoSingleton<ShapeDrawingController>
{
    [SerializeField] private LineRenderer _lineRenderer;
    [SerializeField] private PhysicsShapeCreator _shapeCreator;

    /// <summary>
    /// True from press until the stroke ends.
    /// </summary>
    private bool _isDrawing;
    /// <summary>
    /// Screen-pixel position of the last recorded point, while the line itself holds world
    /// positions.
    /// </summary>
    private Vector3 _lastPosition;
    private int _pointCount;

    #region Config

    /// <summary>
    /// Measured in screen pixels, since it is compared against Input.mousePosition.
    /// </summary>
    [SerializeField] private float _minPositionDelta = 1f;
    [SerializeField] private int _minimumPoints = 5;
    /// <summary>
    /// Number of segments just before the newest one that are left out of the crossing test, so
    /// neighbours touching at shared points are not taken as crossings.
    /// </summary>
    [SerializeField] private int _closePointBuffer = 3;
    /// <summary>
    /// World distance used both to snap the stroke to its start and to extend the newest segment.
    /// </summary>
    [SerializeField] private float _maxOverlapDelta = 1f;
    
    /// <summary>
    /// World distance from the start within which releasing the button still closes the shape.
    /// </summary>
    [SerializeField] private float _unfinishedPolygonDelta = 5f;

    #endregion

    #region Monobehaviour Methods

    private void Update()
    {
        TryHandleClickStart();
        var didDraw = TryHandleClickedMovement();
        TryHandleClickUp();
        // Closure is only tested on frames that added a point.
        TryHandleShapeClosure(didDraw);
    }

    #endregion

    #region Private Methods

    private void TryHandleShapeClosure(bool didDraw)
    {
        if (!_isDrawing || !didDraw)
        {
            return;
        }

        if (_lineRenderer.positionCount < _minimumPoints)
        {
            return;
        }

        if (!DoesOverlapOverLine())
        {
            return;
        }

        CreateSelectionPolygon();
        StopDrawing();
    }

    private void CreateSelectionPolygon()
    {
        var points = new Vector3[_lineRenderer.positionCount];
        _lineRenderer.GetPositions(points);
        _shapeCreator.Draw(points);
        var fish = _shapeCreator.Test();
        GameLogic.FishSelected(fish);
    }

    private bool DoesOverlapOverLine()
    {
        // Second-to-last point. The newest segment runs from here to the last point.
        var lastPoint = _lineRenderer.GetPosition(_lineRenderer.positionCount - 2);
        
        //manual override for close positions
        if (Vector3.Distance(lastPoint, _lineRenderer.GetPosition(0)) <= _maxOverlapDelta)
        {
            return true;
        }
        
        var extendedLastPoint = _lineRenderer.GetPosition(_lineRenderer.positionCount - 1);
        // Extends the newest segment forward so a stroke stopping just short of an earlier segment
        // still counts. Example: last segment (0,0)–(1,0) with delta 1 tests (0,0)–(2,0).
        extendedLastPoint += (extendedLastPoint - lastPoint).normalized * _maxOverlapDelta;

        var doesOverlap = false;
        // Example: 10 points with buffer 3 tests segments 0–1 through 4–5. Segments 5–6 to 7–8 are
        // skipped, and 8–9 is the newest.
        for (int i = 0; i < _lineRenderer.positionCount - 2 - _closePointBuffer; i++)
        {
            var v1 = _lineRenderer.GetPosition(i);
            var v2 = _lineRenderer.GetPosition(i + 1);
            if (LineUtil.LineIntersection(lastPoint, extendedLastPoint, v1, v2))
            {
                doesOverlap = true;
                break;
            }
        }

        return doesOverlap;
    }

    private Vector3 GetMousePositionAsVectorPosition()
    {
        var mousePos = Input.mousePosition;
        var mouseVec = Camera.main.ScreenToWorldPoint(mousePos);
        // Input.mousePosition has z 0, so the converted point sits at the camera. Moving 10 units
        // along the camera's forward puts it in front.
        mouseVec += Camera.main.transform.forward * 10;
        return mouseVec;
    }

    private void TryHandleClickStart()
    {
        // No new stroke starts while the previous shape is still fading.
        if (_shapeCreator.IsActive)
        {
            return;
        }

        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }

        _lineRenderer.enabled = true;
        _pointCount = 1;
        _lineRenderer.positionCount = _pointCount;
        _isDrawing = true;
        _lastPosition = Input.mousePosition;
        _lineRenderer.SetPositions(new[] {GetMousePositionAsVectorPosition()});
    }
    
    /// <summary>
    /// The return value indicates if this update loop resulted in new drawing
    /// </summary>
    /// <returns></returns>
    private bool TryHandleClickedMovement()
    {
        if (!_isDrawing)
        {
            return false;
        }

        var delta = Vector2.Distance(Input.mousePosition, _lastPosition);
        if (delta < _minPositionDelta)
        {
            return false;
        }

        _pointCount++;
        _lineRenderer.positionCount = _pointCount;
        _lineRenderer.SetPosition(_pointCount - 1, GetMousePositionAsVectorPosition());
        _lastPosition = Input.mousePosition;
        return true;
    }

    private void TryHandleClickUp()
    {
        if (!_isDrawing)
        {
            return;
        }

        if (!Input.GetMouseButtonUp(0))
        {
            return;
        }

        // On release, the stroke closes only when it has enough points and its end lies within
        // _unfinishedPolygonDelta of its start. Otherwise it is dropped.
        if (_lineRenderer.positionCount >= _minimumPoints)
        {
            var firstPosition = _lineRenderer.GetPosition(0);
            var lastPosition = _lineRenderer.GetPosition(_lineRenderer.positionCount - 1);
            if (Vector3.Distance(firstPosition, lastPosition) <= _unfinishedPolygonDelta)
            {
                CreateSelectionPolygon();
            }
        }

        StopDrawing();
    }

    /// <summary>
    /// Clears the line and the counters so the next press starts from a single point.
    /// </summary>
    private void StopDrawing()
    {
        _lineRenderer.enabled = false;
        _lineRenderer.positionCount = 0;
        _isDrawing = false;
        _pointCount = 0;
    }

    #endregion

    protected override void InternalInit()
    {
    }

    protected override void InternalOnDestroy()
    {
    }
}
