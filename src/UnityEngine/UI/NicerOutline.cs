/*
 * UI vertex effect that outlines a graphic with eight tinted, offset copies of its vertices, drawn
 * before the graphic itself: four diagonal and four straight. Each property setter marks the
 * graphic's vertices dirty, so ModifyVertices runs again with the new value. ModifyVertices scales
 * the distance for best-fit text and then calls ApplyShadow eight times, each pass working on the
 * vertices the previous pass appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UnityEngine.UI
{
  [AddComponentMenu("UI/Effects/NicerOutline", 15)]
  public class NicerOutline : BaseVertexEffect
  {
    [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

    [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);

    [SerializeField] private bool m_UseGraphicAlpha = true;

    public Color effectColor
    {
      get { return m_EffectColor; }
      set
      {
        m_EffectColor = value;
        if (graphic != null)
          graphic.SetVerticesDirty();
      }
    }

    public Vector2 effectDistance
    {
      get { return m_EffectDistance; }
      set
      {
        // Each axis is clamped to ±600 before the comparison, so 700 is stored as 600.
        if (value.x > 600)
          value.x = 600;
        if (value.x < -600)
          value.x = -600;

        if (value.y > 600)
          value.y = 600;
        if (value.y < -600)
          value.y = -600;

        // An unchanged value returns before the vertices are marked dirty.
        if (m_EffectDistance == value)
          return;
        m_EffectDistance = value;

        if (graphic != null)
          graphic.SetVerticesDirty();
      }
    }

    public bool useGraphicAlpha
    {
      get { return m_UseGraphicAlpha; }
      set
      {
        m_UseGraphicAlpha = value;
        if (graphic != null)
          graphic.SetVerticesDirty();
      }
    }

    protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
    {
      var count = verts.Count;
      // Reserves room for doubling the list, which covers all appends in this pass.
      if (verts.Capacity < count * 2)
      {
        verts.Capacity = count * 2;
      }

      for (var i = start; i < end; ++i)
      {
        // Appends an untouched copy of vertex i, then rewrites vertex i in place as the shadow;
        // the next pass shifts that copy.
        var vt = verts[i];
        verts.Add(vt);

        var v = vt.position;
        v.x += x;
        v.y += y;
        vt.position = v;
        var newColor = color;

        if (m_UseGraphicAlpha)
        {
          // Scales the shadow alpha by the vertex's own alpha: a shadow alpha of 128 over a vertex
          // alpha of 255 stays 128, and over 0 it becomes 0.
          newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
        }
        vt.color = newColor;
        verts[i] = vt;
      }
    }

    public override void ModifyVertices(List<UIVertex> verts)
    {
      Text text = GetComponent<Text>();
      if (!IsActive())
        return;
      float resizeFactor = 1.0f;
      if (text != null && text.resizeTextForBestFit)
        resizeFactor = (float) text.cachedTextGenerator.fontSizeUsedForBestFit / (text.resizeTextMaxSize - 1);

      float resizedEffectDistanceX = effectDistance.x * resizeFactor;
      float resizedEffectDistanceY = effectDistance.y * resizeFactor;

      var start = 0;
      var end = verts.Count;

      // Each pass turns the copy that the pass before appended into a shadow and appends a fresh
      // copy, so eight shadows lie under the original: nine times the input.
      ApplyShadow(verts, effectColor, start, verts.Count, resizedEffectDistanceX, resizedEffectDistanceY);
      // The next pass covers only the copies just appended: with 4 input vertices, that is indices
      // 4 to 7.
      start = end;
      end = verts.Count;
      ApplyShadow(verts, effectColor, start, verts.Count, resizedEffectDistanceX, -resizedEffectDistanceY);
      start = end;
      end = verts.Count;
      ApplyShadow(verts, effectColor, start, verts.Count, -resizedEffectDistanceX, resizedEffectDistanceY);
      start = end;
      end = verts.Count;
      ApplyShadow(verts, effectColor, start, verts.Count, -resizedEffectDistanceX, -resizedEffectDistanceY);
      start = end;
      end = verts.Count;
      // The last four passes offset along a single axis.
      ApplyShadow(verts, effectColor, start, verts.Count, resizedEffectDistanceX, 0);
      start = end;
      end = verts.Count;
      ApplyShadow(verts, effectColor, start, verts.Count, -resizedEffectDistanceX, 0);
      start = end;
      end = verts.Count;
      ApplyShadow(verts, effectColor, start, verts.Count, 0, resizedEffectDistanceY);
      start = end;
      end = verts.Count;
      ApplyShadow(verts, effectColor, start, verts.Count, 0, -resizedEffectDistanceY);
    }
  }
}
