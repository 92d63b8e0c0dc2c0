/*
 * Bends UI text each time the mesh is rebuilt. It first measures the bounds of all vertices. It
 * then treats every 6 vertices of the triangle stream as one glyph quad and finds the quad's
 * centre. From the centre's position across the horizontal bounds it rotates the glyph about that
 * centre and raises it by the curve's value times amount.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BendText : BaseMeshEffect
{
   public AnimationCurve m_Bend;
   public float amount;
   public float angleDeviation;

   /// <summary>
   /// Bounds are reset on each rebuild so they fit only the current vertices.
   /// </summary>
   private Vector2 m_minBounds = new Vector2(99,99);
   private Vector2 m_maxBounds = new Vector2(-99,-99);
   private List<UIVertex> vertStream = new List<UIVertex>();

   public override void ModifyMesh(VertexHelper vh)
      {
         vertStream.Clear();
      vh.GetUIVertexStream(vertStream);
      // The bounds start at extreme values, so the first vertex sets both the minimum and the
      // maximum.
      m_minBounds = new Vector2(float.MaxValue, float.MaxValue);
      m_maxBounds = new Vector2(float.MinValue, float.MinValue);
      for(int i=0;i<vertStream.Count; i++)
         {
            m_minBounds.x = Mathf.Min(vertStream[i].position.x, m_minBounds.x);
            m_minBounds.y = Mathf.Min(vertStream[i].position.y, m_minBounds.y);

            m_maxBounds.x = Mathf.Max(vertStream[i].position.x, m_maxBounds.x);
            m_maxBounds.y = Mathf.Max(vertStream[i].position.y, m_maxBounds.y);
         }
      // Integer division covers only whole quads; any leftover vertices are written back
      // unchanged.
      for(int i = 0; i < vertStream.Count / 6; i ++)
         {
            int index = i*6;

            float midx = 0;
            float midy = 0;
            for(int j = 0; j < 6; j ++)
               {
                  midx += vertStream[index+j].position.x;
                  midy += vertStream[index+j].position.y;
               }
            midx /= 6f;
            midy /= 6f;

            // The result runs from 0 at the left edge to 1 at the right edge. If every centre
            // shares one x, as with a single glyph, Mathf.InverseLerp returns 0.
            var normalized = Mathf.InverseLerp(m_minBounds.x, m_maxBounds.x, midx);
            float yOff = m_Bend.Evaluate(normalized);
            for(int u = 0; u<6; u++)
               {
                  var wtf = vertStream[index+u];
                  // The angle runs from -angleDeviation on the left to +angleDeviation on the
                  // right, in radians because Mathf.Sin is used. With angleDeviation 0.2, a glyph
                  // at the centre is not rotated and one at the right edge turns 0.2 rad.
                  wtf.position = rotateAroundPoint(midx,midy,wtf.position.x, wtf.position.y, ((normalized-.5f)*2)*angleDeviation);
                  wtf.position.y += (yOff * amount);
                  vertStream[index+u] = wtf;
               }
         }
      // The vertex helper is cleared and refilled so the bent stream replaces the original mesh.
      vh.Clear();
      vh.AddUIVertexTriangleStream(vertStream);
   }

   /// <summary>
   /// A standard 2D rotation: a positive angle turns the point counterclockwise about the centre.
   /// </summary>
   Vector2 rotateAroundPoint(float centerx, float centery, float px, float py, float angle)
   {
      var ret = new Vector2();
      float sc = Mathf.Sin(angle);
      float cc = Mathf.Cos(angle);

      ret.x = px - centerx;
      ret.y = py - centery;

      var xnew = ret.x * cc - ret.y * sc;
      var ynew = ret.x * sc + ret.y * cc;

      ret.x = xnew + centerx;
      ret.y = ynew + centery;
      return ret;
   }
}
