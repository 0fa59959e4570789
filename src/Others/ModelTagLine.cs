/*
 * Draws a two-point LineRenderer from this object to a word label and fades both by depth.
 * DrawLine_New must run first to bind the label, its half-size, both materials and the
 * ground-plane distance. Until then, or while the line scale is 0, Update draws nothing. Each
 * frame the end point moves to the edge of the label's box, along the screen direction toward this
 * object. The line is then drawn out to m_LineScale of that length.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Others
{
    public class ModelTagLine : MonoBehaviour
    {
        private static readonly float m_Offset_Alpha = 0.6f;

        public float m_LineScale;

        private LineRenderer m_Line;
        protected Transform m_WordTrans;
        protected Vector3 m_WordScale, v3_Offset = Vector3.zero;
        protected float m_Rate_WordScale;

        private Material m_Mat_Line, m_Mat_Word;
        private Color m_Color_Line, m_Color_Word;
        private float m_Dis_Org;

        public void DrawLine_New(Transform wordTrans, Vector3 wordScale)
        {
            // The line starts hidden until SetLineScale gives it a nonzero scale.
            m_LineScale = 0f;

            m_Line = gameObject.GetComponent<LineRenderer>();
            m_WordTrans = wordTrans;

            // Halved, so offsets from the label centre reach its edges.
            m_WordScale = wordScale / 2f;
            Vector3 b = m_WordScale; b.Normalize();
            m_Rate_WordScale = b.x / b.y;

            // Renderer.material returns per-renderer instances, so the alpha changes affect only
            // this line and this label.
            m_Mat_Line = m_Line.material;
            m_Mat_Word = m_WordTrans.GetComponentInChildren<MeshRenderer>().material;
            m_Color_Line = m_Mat_Line.color;
            m_Color_Word = m_Mat_Word.color;

            Vector3 pos1 = m_WordTrans.position; pos1.y = 0f;
            Vector3 pos2 = transform.position; pos2.y = 0f;
            // Horizontal distance at bind time with y ignored. TweenColor divides the depth
            // difference by it.
            m_Dis_Org = Vector3.Distance(pos1, pos2);
        }

        void Update()
        {
            OnDrawLine();
        }

        public void SetLineScale(float value)
        {
            m_LineScale = value;

            // Zero also clears the vertices at once, because OnDrawLine then returns early and
            // would leave the old line drawn.
            if (value == 0f)
                m_Line.SetVertexCount(0);
        }

        protected void OnDrawLine()
        {
            if (!m_WordTrans || m_LineScale == 0f)
                return;

            Vector3 screenStart = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 screenEnd = Camera.main.WorldToScreenPoint(m_WordTrans.position);
            // Screen-space size of the label's half-extent corner, measured from its centre.
            Vector3 scale = Camera.main.WorldToScreenPoint(m_WordTrans.TransformPoint(m_WordScale)) - screenEnd;
            Vector3 normal = screenStart - screenEnd;

            // When this object's screen point lies inside the label's screen box, the line is
            // hidden.
            if (Mathf.Abs(normal.x) < scale.x && Mathf.Abs(normal.y) < scale.y)
            {
                m_Line.SetVertexCount(0);
                return;
            }

            normal.z = 0;
            normal.Normalize();
            // Axis-aligned directions avoid the division by a zero component in the general case.
            if (normal.x == 0)
            {
                v3_Offset.x = 0;
                v3_Offset.y = m_WordScale.y * normal.y;
            }
            else if (normal.y == 0)
            {
                v3_Offset.x = m_WordScale.x * normal.x;
                v3_Offset.y = 0;
            }
            else
            {
                // Scales the direction until it first meets the box edge. For half-size (2,1) and
                // direction (0.6,0.8), multi is min(3.33,1.25) = 1.25 and the offset is (0.75,1).
                float multi = Mathf.Min(Mathf.Abs(m_WordScale.x / normal.x), Mathf.Abs(m_WordScale.y / normal.y));
                v3_Offset.x = normal.x * multi;
                v3_Offset.y = normal.y * multi;
            }
            // The screen-space direction is applied as a label-local x/y offset.
            Vector3 pos_WordEnd = m_WordTrans.TransformPoint(v3_Offset);

            m_Line.SetVertexCount(2);
            m_Line.SetPosition(0, transform.position);
            // An m_LineScale of 0.5 draws the line halfway to the label edge.
            m_Line.SetPosition(1, Vector3.Lerp(transform.position, pos_WordEnd, m_LineScale));

            // Passes the screen depths, label first and line start second.
            TweenColor(screenEnd.z, screenStart.z);
        }

        void TweenColor(float dis_Word, float dis_Line)
        {
            if (!m_WordTrans || m_LineScale == 0f)
                return;

            // Screen z is depth from the camera; labels further back than the line start gain
            // alpha. The 0.6 offset makes equal depth show at 60%.
            // A label straight above or below its point has no ground distance to scale by.
            float tweenValue = m_Dis_Org > 0 ? (dis_Line - dis_Word) / m_Dis_Org : 0f;
            tweenValue += m_Offset_Alpha;
            // With m_Dis_Org 2, the line start at depth 5 and the label at 6, the value is (5-6)/2
            // + 0.6 = 0.1. A label 1 nearer gives 1.1, which is clamped to 1.
            tweenValue = Mathf.Clamp(tweenValue, 0f, 1f);

            m_Color_Word.a = tweenValue;
            m_Color_Line.a = tweenValue;

            m_Mat_Word.color = m_Color_Word;
            m_Mat_Line.color = m_Color_Line;
        }
    }
}
