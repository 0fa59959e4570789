/*
 * Lays out a vertical column of brief entries centred on this object, each a prefab instance
 * showing a sprite and a caption. InitBriefs works out one shared row height from this object's
 * RectTransform height and its VerticalLayoutGroup spacing, then clamps it to the prefab's
 * LayoutElement minimum and preferred heights. It then places an instance for each entry that has
 * both a sprite and a word. Brief.Init reparents that instance and fills its first two children
 * with the entry's data.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace NewKeJian.UI
{
    public class Briefs : MonoBehaviour
    {

        public GameObject m_BriefPrefab;

        public float m_Height = 70f;

        public float m_MaxOffSet;
        public float m_MinOffSet;

        public Brief[] m_Briefs;

        public void InitBriefs()
        {
            int prefabCount = m_Briefs.Length - 1;
            float total = GetComponent<RectTransform>().rect.height;

            float spacing = GetComponent<VerticalLayoutGroup>().spacing;
            // The height left after removing the gaps is shared among all entries, filled or not;
            // e.g. total 300, spacing 10 and 4 briefs give (300 - 30) / 4 = 67.5 before clamping.
            float item = (total - spacing * (m_Briefs.Length - 1)) / m_Briefs.Length;
            LayoutElement prefbali = m_BriefPrefab.GetComponent<LayoutElement>();
            item = Mathf.Clamp(item, prefbali.minHeight, prefbali.preferredHeight);

            float realHeight = item + spacing;

            // This is the first row's offset that centres the column on the parent's origin: with
            // 4 briefs and realHeight 77.5, startPos = 77.5 * 3 / 2 = 116.25, and row i sits at
            // 116.25 - i * 77.5, ending at -116.25.
            float startPos = realHeight * prefabCount / 2f;


            for (int i = 0; i < m_Briefs.Length; i++)
            {
                // An entry missing a sprite or a word is skipped but keeps its slot, because i
                // still drives the position, so a gap is left in the column.
                if (!m_Briefs[i].IsNull)
                {
                    m_Briefs[i].m_Obj = Instantiate(m_BriefPrefab, Vector3.one, Quaternion.identity) as GameObject;
                    m_Briefs[i].m_Obj.name = "Brief_" + i;
                    Vector3 pos = new Vector3(0, startPos - i * realHeight, 0);
                    m_Briefs[i].Init(transform, pos);
                }

            }
        }

        [Serializable]
        public class Brief
        {
            public Sprite m_BriefSprite;
            public string m_BriefWord;

            [HideInInspector]
            public GameObject m_Obj;
            [HideInInspector]
            public Image m_Img;
            [HideInInspector]
            public Text m_Text;
            [HideInInspector]
            public Transform m_LinkPoint;

            public bool IsNull
            {
                get { return (m_BriefSprite == null || string.IsNullOrEmpty(m_BriefWord)); }
            }

            public void Init(Transform parent, Vector3 position)
            {
                m_Obj.transform.SetParent(parent);
                m_Obj.transform.localScale = Vector3.one;
                m_Obj.transform.localPosition = position;
                // Relies on the prefab's child order: child 0 carries the Image, child 1 the Text
                // and child 2 the link point.
                m_Img = m_Obj.transform.GetChild(0).gameObject.GetComponent<Image>();
                m_Text = m_Obj.transform.GetChild(1).gameObject.GetComponent<Text>();
                m_LinkPoint = m_Obj.transform.GetChild(2);
                m_Img.sprite = m_BriefSprite;
                m_Text.text = m_BriefWord;
            }
        }

    }
}
