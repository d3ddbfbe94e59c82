/*
 * Turns a closed stroke into a filled mesh and a polygon collider, fades the mesh out and reports
 * what the polygon overlaps. Draw builds both shapes from the same points and starts the fade, and
 * IsActive stays true until the fade ends. Test briefly enables the collider, collects any
 * currency it touches and returns the fish. The fade color is set to good, bad or neutral by
 * GameLogic events raised right after Draw, and returns to neutral after each fade.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Game.Scripts.Entities;
using Assets.Game.Scripts.Logic;
using Assets.Scripts.Utils;
using UnityEngine;

[RequireComponent(typeof(MeshFilter),typeof(MeshRenderer),typeof(PolygonCollider2D))]
public class PhysicsShapeCreator : MonoBehaviour
{
    public bool IsActive { get; private set; }

    [SerializeField] private float _fadeDuration = 0.3f;
    [SerializeField] private Color goodColor = Color.green;
    [SerializeField] private Color neutralColor = Color.white;
    [SerializeField] private Color badColor = Color.red;

    private MeshFilter _filter;
    private MeshRenderer _renderer;
    private PolygonCollider2D _collider;
    private Color _startingColor;
    /// <summary>
    /// Fixed buffer, so at most 100 overlaps are read per Test.
    /// </summary>
    private readonly Collider2D[] _results = new Collider2D[100];
    private ContactFilter2D _contactFilter2d;

    private void Awake()
    {
        _filter = GetComponent<MeshFilter>();
        _renderer = GetComponent<MeshRenderer>();
        _collider = GetComponent<PolygonCollider2D>();
        _startingColor = _renderer.material.color;

        // The collider stays disabled except for the moment Test checks overlaps.
        _collider.enabled = false;
        // Turns off layer, depth and angle filtering and includes triggers, so any overlapping
        // collider counts.
        _contactFilter2d = new ContactFilter2D() {useTriggers = true, useDepth = false, useLayerMask = false, useNormalAngle = false, useOutsideDepth = false, useOutsideNormalAngle = false};
        
        GameLogic.CaughtBadFish += SetBadColor;
        GameLogic.CaughtFishMatch += SetGoodColor;
        GameLogic.CaughtIncompatibleFish += SetNeutralColor;
    }

    private void OnDestroy()
    {
        GameLogic.CaughtBadFish -= SetBadColor;
        GameLogic.CaughtFishMatch -= SetGoodColor;
        GameLogic.CaughtIncompatibleFish -= SetNeutralColor;
    }

    /// <summary>
    /// These handlers run during GameLogic.FishSelected, which the drawing controller calls after
    /// Draw and Test. They choose the color of the fade already in progress.
    /// </summary>
    private void SetBadColor()
    {
        _startingColor = badColor;
    }
    
    private void SetNeutralColor()
    {
        _startingColor = neutralColor;
    }
    
    private void SetGoodColor(Fish[] fish)
    {
        _startingColor = goodColor;
    }

    public void Draw(Vector3[] points)
    {
        IsActive = true;
        var points2d = new Vector2[points.Length];
        // Drops z for the triangulator and the collider path.
        for (int i = 0; i < points.Length; i++)
        {
            points2d[i] = points[i];
        }
        // The triangulator's indices point into the same point order, so the 3D points can serve
        // directly as mesh vertices.
        var triangulator = new Triangulator(points2d);
        var indices = triangulator.Triangulate();
        var msh = new Mesh
        {
            vertices = points,
            triangles = indices
        };
        msh.RecalculateNormals();
        msh.RecalculateBounds();
        _filter.mesh = msh;

        // One path, replaced on every draw.
        _collider.pathCount = 1;
        _collider.SetPath(0, points2d);
        
        StartCoroutine(FadeOut());
    }

    private IEnumerator FadeOut()
    {
        var color = _startingColor;
        yield return _startingColor.a.Tween(0, _fadeDuration, alpha =>
        {
            // Reads _startingColor on every step rather than the copy taken at the start, so a
            // color set by an event after Draw still shows.
            color = _startingColor;
            color.a = alpha;
            _renderer.material.color = color;
        }, TweenEases.EaseType.linear, null, false);
        // Clears the flag so ShapeDrawingController can accept a new stroke.
        IsActive = false;
        _startingColor = neutralColor; //Good default
    }

    public Fish[] Test()
    {
        _collider.enabled = true;
        var overlaps = _collider.OverlapCollider(_contactFilter2d, _results);
        _collider.enabled = false;

        // Returns null when nothing overlaps, which GameLogic.FishSelected treats as no selection.
        if (overlaps == 0)
        {
            return null;
        }
        
        List<Fish> fish = new List<Fish>();
        for (int i = 0; i < overlaps; i++)
        {
            // Currency touched by the shape is collected and left out of the returned fish.
            var currency = _results[i].GetComponent<CurrencyObject>();
            if (currency != null)
            {
                currency.Collected();
            }
            else
            {
                var f = _results[i].GetComponent<Fish>();
                // Colliders tagged Corner are skipped.
                if (_results[i].tag== "Corner")
                {
                    continue;
                }
                fish.Add(f);

            }
        }

        return fish.ToArray();
    }
}
