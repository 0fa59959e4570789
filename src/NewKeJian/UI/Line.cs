/*
 * Draws a connector each GUI pass from a point on a UI element to a world-space target, using
 * immediate-mode GL quads. GetPos brings the link point from the UI camera's space into
 * main-camera world space and reads the target's position. DrawLine turns both ends into viewport
 * coordinates and builds a centreline according to m_LineType: straight, Z-shaped or a pair of
 * joined curves. RenderVerts then widens that centreline into a strip of vertex pairs with texture
 * coordinates. Drawing happens only while Show(true) is set, a target is assigned, both objects
 * are active and ToggleShowViewHide has not hidden the line.
 */
using UnityEngine;


namespace NewKeJian.UI
{
    public class Line : MonoBehaviour
    {

        public Camera m_TagCam;
        public Transform m_TargetTrans;
        public Transform m_LinkPointTrans;

        //线的顶点集合
        private Vector3[] m_Vertex;

        //材质属性
        public Material m_Mat;
        //线的位置
        private Vector3[] m_Positions;
        //渲染的顶点
        private Verts m_RenderVerts;

        //线的类型
        public LineType m_LineType = LineType.z;
        //线的宽度
        public float m_Width = 0.025f;

        bool m_IsShowViewHide = false;
        void Start()
        {
            // The link point is always this object's first child, replacing any inspector value,
            // and m_Vertex must exist before OnGUI calls GetPos.
            m_LinkPointTrans = transform.GetChild(0);
            m_Vertex = new Vector3[2];
        }

        public void SetTrans(Transform target)
        {
            m_TargetTrans = target;
        }

        bool GetPos()
        {
            if (m_TargetTrans != null && gameObject.activeSelf && m_TargetTrans.gameObject.activeSelf)
            {
                // The link point lives under m_TagCam, so that camera projects it to screen pixels
                // and Camera.main maps it back into the world, which puts both ends in one
                // camera's space.
                m_Vertex[0] = Camera.main.ScreenToWorldPoint(m_TagCam.WorldToScreenPoint(m_LinkPointTrans.position));
                m_Vertex[1] = m_TargetTrans.position;
                return true;
            }
            return false;
        }
        public void Show(bool isshow)
        {
            this.isshow = isshow;
        }
        bool isshow = false;
        void OnGUI()
        {

            // OnGUI can run more than once per frame, once per GUI event, so the line may be
            // issued several times in a frame.
            if (isshow && GetPos())
            {
                if (!m_IsShowViewHide)
                {
                    DrawLine();
                    GUI.depth = 10;
                }
            }
        }

        struct Verts
        {
            //线连接顶点集合
            public Vector3[] pos;
            //材质贴图坐标
            public Vector2[] uv;
        }
        //开始绘制线
        void DrawLine()
        {


            // Viewport coordinates run from 0 to 1 across the screen, the same range that
            // GL.LoadOrtho sets up, so the points can be submitted without further conversion.
            Vector3 Vertexs_0 = Camera.main.WorldToViewportPoint(m_Vertex[0]);
            Vector3 Vertexs_1 = Camera.main.WorldToViewportPoint(m_Vertex[1]);

            //开启渲染
            GL.PushMatrix();
            // Pass 0 must be set before GL.Begin so that the quads use this material's shader and
            // texture.
            m_Mat.SetPass(0);
            GL.LoadOrtho();
            //计算出线坐标
            switch (m_LineType)
            {
                case LineType.line:
                    m_Positions = calculateLine(Vertexs_0, Vertexs_1);
                    break;
                case LineType.z:
                    m_Positions = calculateZ(Vertexs_0, Vertexs_1);
                    break;
                case LineType.bezier2:
                    m_Positions = calculate3P(2, Vertexs_0, Vertexs_1);
                    break;
                case LineType.bezier3:
                    m_Positions = calculate3P(3, Vertexs_0, Vertexs_1);
                    break;
                case LineType.bezier6:
                    m_Positions = calculate3P(6, Vertexs_0, Vertexs_1);
                    break;
                case LineType.bezier12:
                    m_Positions = calculate3P(12, Vertexs_0, Vertexs_1);
                    break;
            }
            //渲染线
            m_RenderVerts = RenderVerts(m_Positions, m_Width);
            GL.Begin(GL.QUADS);
            // Each iteration emits one quad from two consecutive vertex pairs: the centre and
            // offset vertex of point i+1, then the offset and centre vertex of point i. With n
            // centreline points there are 2n vertices and n-1 quads.
            for (int i = 0; i < m_RenderVerts.pos.Length / 2 - 1; i++)
            {
                GL.TexCoord(m_RenderVerts.uv[i * 2 + 2]);
                GL.Vertex(m_RenderVerts.pos[i * 2 + 2]);
                GL.TexCoord(m_RenderVerts.uv[i * 2 + 3]);
                GL.Vertex(m_RenderVerts.pos[i * 2 + 3]);
                GL.TexCoord(m_RenderVerts.uv[i * 2 + 1]);
                GL.Vertex(m_RenderVerts.pos[i * 2 + 1]);
                GL.TexCoord(m_RenderVerts.uv[i * 2]);
                GL.Vertex(m_RenderVerts.pos[i * 2]);
            }
            GL.End();
            //关闭渲染
            GL.PopMatrix();
        }
        //直线
        Vector3[] calculateLine(Vector3 p0, Vector3 p4)
        {
            p4 = new Vector3(p4.x, p4.y, 0);
            p0 = new Vector3(p0.x, p0.y, 0);
            Vector3[] positions = new Vector3[] { p0, p4 };
            return positions;
        }
        //Z字型
        Vector3[] calculateZ(Vector3 p0, Vector3 p4)
        {
            p4 = new Vector3(p4.x, p4.y, 0);
            p0 = new Vector3(p0.x, p0.y, 0);
            // The bends sit 30% of the horizontal span in from each end; e.g. from x 0.2 to 0.7,
            // zeroAdjust is 0.15, so the corners fall at x 0.35 and 0.55. The path runs flat from
            // p0, slants between the corners and runs flat again into p4.
            float zeroAdjust = (p4.x - p0.x) * 0.3f;
            Vector3 p2 = new Vector3(p0.x + zeroAdjust, p0.y, 0);
            Vector3 p3 = new Vector3(p4.x - zeroAdjust, p4.y, 0);
            Vector3[] positions = new Vector3[] { p0, p2, p3, p4 };
            return positions;
        }
        //二阶贝塞尔曲线
        Vector3[] calculate3P(int step, Vector3 p0, Vector3 p4)
        {
            p4 = new Vector3(p4.x, p4.y, 0);
            p0 = new Vector3(p0.x, p0.y, 0);
            // Control points p1 and p3 sit 25% of the span in from each end, at the height of
            // their end, and p2 is their midpoint. The result holds step * 2 + 1 points: step
            // samples on the first half, step on the second, then p4.
            float zeroAdjust = (p4.x - p0.x) * 0.25f;
            Vector3 p1 = new Vector3(zeroAdjust + p0.x, p0.y, 0);
            Vector3 p3 = new Vector3(p4.x - zeroAdjust, p4.y, 0);
            Vector3 p2 = (p1 + p3) * 0.5f;
            Vector3[] positions = new Vector3[step * 2 + 1];
            Vector3 start = (p1 - p0) / step;
            Vector3 middle1 = (p2 - p1) / step;
            Vector3 middle2 = (p3 - p2) / step;
            Vector3 end = (p4 - p3) / step;
            for (int i = 0; i < step; i++)
            {
                Vector3 positions_0 = p0 + start * i;
                Vector3 positions_1 = p1 + middle1 * i;
                // Interpolates at fraction i/step between a point moving from p0 to p1 and one
                // moving from p1 to p2, which gives a quadratic Bezier through control points p0,
                // p1 and p2.
                positions[i] = (positions_1 - positions_0) / step * i + positions_0;
            }
            for (int j = 0; j < step; j++)
            {
                Vector3 positions_0 = p2 + middle2 * j;
                Vector3 positions_1 = p3 + end * j;
                // The second half is the quadratic Bezier over p2, p3 and p4. When j is 0 it
                // yields p2, so the halves meet there, and p4 is appended after the loop.
                positions[j + step] = (positions_1 - positions_0) / step * j + positions_0;
            }
            positions[step * 2] = p4;
            return positions;
        }
        //渲染顶点
        Verts RenderVerts(Vector3[] verts, float width)
        {
            //uv坐标集合
            float uvinterval = 1 / (float)(verts.Length);
            //方向集合
            Vector3[] directions = new Vector3[verts.Length];
            //第一个点和最后一个点特殊处理
            directions[0] = Vector3.Normalize(Vector3.Cross(verts[1] - verts[0], Vector3.forward));
            // Each end takes the perpendicular of its end segment, found by crossing it with
            // Vector3.forward in the z = 0 plane; this needs at least two points.
            directions[verts.Length - 1] = Vector3.Normalize(Vector3.Cross(verts[verts.Length - 1] - verts[verts.Length - 2], Vector3.forward));
            //块平滑处理
            for (int i = 1; i < verts.Length - 1; i++)
            {
                Vector3 lastdir = Vector3.Normalize(verts[i - 1] - verts[i]);//获得上一条线段的方向
                Vector3 nextdir = Vector3.Normalize(verts[i + 1] - verts[i]);//获得下一条线段的方向
                Vector3 dir = Vector3.Normalize(nextdir + lastdir);//上下线段相加方向为两条线段角平分线方向
                if (dir.x == 0 && dir.y == 0)//如果两条线段方向相反，那么相加之后角平分线方向长度为0
                {
                    dir = directions[i - 1];//此时平分线方向取第一个方向
                }
                // Flipping keeps every offset on the same side of the strip as the previous one,
                // so adjacent quads do not cross over each other.
                if (Vector3.Dot(dir, directions[i - 1]) < 0)//与上一条线夹角大于90°
                {
                    dir = -dir;//取角平分线反方向
                }
                directions[i] = dir;
            }
            for (int i = 0; i < directions.Length; i++)
            {
                directions[i] = width * directions[i];//width * directions[i] 是内外两个顶点距离未优化过的中心点间距，外顶点使用 verts[i] + 间距， 内顶点使用 verts[i] - 间距
            }
            //优化后的顶点位置集合
            Vector3[] positions = new Vector3[verts.Length * 2];
            //优化后的uv集合
            Vector2[] uvs = new Vector2[verts.Length * 2];
            //第一个点先赋值
            positions[0] = verts[0];
            // Only one side is offset: pos[2i] is the centreline point itself and pos[2i+1] is
            // moved by width along its direction, so the strip lies beside the centreline, not
            // centred on it.
            positions[1] = verts[0] + directions[0];
            uvs[0] = new Vector2(0, 0);
            uvs[1] = new Vector2(0, 1);
            for (int i = 1; i < verts.Length; i++)
            {
                positions[i * 2] = verts[i];
                positions[i * 2 + 1] = verts[i] + directions[i];
                // The u coordinate is (i + 1) / n for every point after the first, which gets 0;
                // e.g. with n = 4 the u values are 0, 0.5, 0.75 and 1.
                uvs[i * 2] = new Vector2(uvinterval * (i + 1), 0);
                uvs[i * 2 + 1] = new Vector2(uvinterval * (i + 1), 1);
            }
            return new Verts { pos = positions, uv = uvs };
        }

        public void Toggle(Transform actorTrans)
        {
            // A Line aimed at its own transform is treated as having no target.
            if (actorTrans == transform)
            {
                actorTrans = null;
            }
            SetTrans(actorTrans);
            // Disabling the component also stops OnGUI, so the line can draw only while a target
            // is set.
            enabled = actorTrans != null;
        }

        public void ToggleShowViewHide(bool able)
        {
            // The argument's sense is inverted: passing false sets the flag that suppresses
            // drawing.
            m_IsShowViewHide = !able;
        }
    }
}
