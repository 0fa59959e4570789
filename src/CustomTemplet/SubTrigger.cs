/*
 * Builds a hot zone that opens a small menu instead of acting directly. Clicking the zone fans out
 * node buttons, one per interaction data entry, and clicking a node runs its action and folds the
 * menu again. At init, each SubTrigger builds a NodeParent under itself, plus a marker object
 * shown while the zone is open. InitNodeTrigger must come after Init, because it places its
 * buttons under NodeParent. The static s_CurrentSubTrigger holds the open menu's NodeParent, so
 * opening one menu first closes the menu of any other SubTrigger. NodeTrigger relays each button's
 * click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using System;

namespace CustomTemplet
{
    /// <summary>
    /// Sends a mouse click on its button's collider to the one action set by InitAction.
    /// </summary>
    public class NodeTrigger : MonoBehaviour
    {

        [SerializeField]
        private UnityEvent m_ClickEvent;

        public void InitAction(UnityAction clickAction)
        {
            m_ClickEvent = new UnityEvent();
            m_ClickEvent.AddListener(clickAction);
        }

        void OnMouseUpAsButton()
        {
            if (m_ClickEvent != null)
            {
                m_ClickEvent.Invoke();
            }
        }
    }

    public class SubTrigger : Trigger_Base
    {
        /// <summary>
        /// 记录当前打开的节点
        /// </summary>
        public static GameObject s_CurrentSubTrigger;

        /// <summary>
        /// Holds the marker and the node menus; its scale cancels this object's own scale.
        /// </summary>
        private GameObject NodeParent;

        private GameObject dianObj;

        [NonSerialized]
        private List<GameObject> m_NodeMenus = new List<GameObject>();

        /// <summary>
        /// Vertical gap between node buttons and horizontal distance from the centre to each
        /// button, in NodeParent local units.
        /// </summary>
        private float nodeDisY = 0.4f;
        private float lineDisX = 1.2f;

        public void InitNodeTrigger(int nodeCount, Type dataType, string showName, UnityAction clickAction)
        {
            // The list grows by one per call, so its size before adding is this node's index.
            int num = m_NodeMenus.Count;
            float topY = 0;
            if (nodeCount > 1)
            {
                // Centres the column using integer division, minus half a step for an even count.
                // With 3 nodes, topY = 1 * 0.4 = 0.4, so the nodes sit at 0.4, 0 and -0.4. With 4
                // nodes, topY = 2 * 0.4 - 0.2 = 0.6, giving 0.6, 0.2, -0.2 and -0.6.
                topY = nodeCount / 2 * nodeDisY - (nodeCount + 1) % 2 * nodeDisY * 0.5f;
            }
            GameObject obj = Instantiate(Resources.Load("NodePrefab/NodeButton")) as GameObject;
            obj.name = showName;
            obj.transform.SetParent(NodeParent.transform);

            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            foreach (TextMesh textMesh in obj.transform.GetComponentsInChildren<TextMesh>())
            {
                textMesh.text = showName;
            }

            Transform button = obj.transform.Find("Button");
            // Each button sits lineDisX to the right, one step lower than the node before it.
            button.transform.localPosition = new Vector3(lineDisX, topY - num * nodeDisY, 0);

            // The line runs from the centre through a midpoint to the button's left edge at the
            // button's height, so the prefab's LineRenderer must take three positions.
            LineRenderer lr = obj.GetComponentInChildren<LineRenderer>();
            lr.SetPosition(0, Vector3.zero);
            lr.SetPosition(1, new Vector3(lineDisX / 2, topY - num * nodeDisY, 0));
            lr.SetPosition(2, new Vector3(lineDisX - button.localScale.x / 2, topY - num * nodeDisY, 0));

            NodeTrigger nodeTrigger = button.gameObject.AddComponent<NodeTrigger>();
            // CloseSubTrigger is appended after the node's action, so the menu folds and the
            // marker's colour tween restarts once the action has been invoked.
            clickAction += CloseSubTrigger;
            nodeTrigger.InitAction(clickAction);
            m_NodeMenus.Add(obj);

            BoxCollider nodeCollider = obj.GetComponentInChildren<BoxCollider>();
            // New nodes start hidden, with the collider off and scale zero, until
            // ShowOrHideSubTrigger opens them.
            nodeCollider.enabled = false;

            obj.transform.localScale = Vector3.zero;
        }

        protected override void InitTrigger()
        {
            Debug.Log("==SubTrigger==" + transform.name);
            m_Collider = gameObject.AddComponent<BoxCollider>();
            m_Collider.isTrigger = true;
            m_Collider.enabled = false;

            if (NodeParent == null)
            {
                NodeParent = new GameObject("NodeParent");
                NodeParent.transform.SetParent(transform);
                NodeParent.transform.localPosition = Vector3.zero;
                // The inverse of the trigger's local scale cancels it, so buttons and marker keep
                // their prefab size: a trigger scale of 2 gives 0.5. A zero component would give
                // infinity.
                NodeParent.transform.localScale = new Vector3(1 / transform.localScale.x, 1 / transform.localScale.y, 1 / transform.localScale.z);
            }

            // The marker stays inactive until OnOpen turns it on.
            dianObj = Instantiate(Resources.Load("NodePrefab/Dian")) as GameObject;
            dianObj.name = "dianNode";

            dianObj.SetActive(false);
            dianObj.transform.SetParent(NodeParent.transform);

            dianObj.transform.localPosition = Vector3.zero;
            dianObj.transform.localScale = Vector3.one * 0.2f;

            // Clicking the zone itself opens its menu.
            InitAction(OpenSubTrigger);
        }
        protected void InitAction(UnityAction clickAction)
        {
            m_ClickEvent = new UnityEvent();
            m_ClickEvent.AddListener(clickAction);
        }

        /// <summary>
        /// Restarts the marker's colour tween, hides every node and clears the shared open-menu
        /// record.
        /// </summary>
        public void CloseSubTrigger()
        {
            NodeEffectCtrl(true);
            ShowOrHideSubTrigger(false, Vector3.zero);
            s_CurrentSubTrigger = null;
        }

        private void NodeEffectCtrl(bool isTrue)
        {
            TweenColor tweenColor = dianObj.GetComponent<TweenColor>();
            tweenColor.ResetToBeginning();
            tweenColor.enabled = isTrue;
            // After resetting the tween, the material colour is set directly.
            dianObj.GetComponent<MeshRenderer>().material.color = new Color(0, 0.7f, 1, 1);
        }

        public void OpenSubTrigger()
        {
            // s_CurrentSubTrigger stores a NodeParent, so a match means this menu is the open one,
            // and the click folds it instead.
            if (NodeParent.Equals(s_CurrentSubTrigger)) //判断是否重复打开节点
            {
                CloseSubTrigger();
                return;
            }

            if (s_CurrentSubTrigger != null) //判断是否关闭旧的节点
            {
                // The stored NodeParent's parent is its owning SubTrigger, which folds its own
                // menu.
                s_CurrentSubTrigger.transform.parent.GetComponent<SubTrigger>().CloseSubTrigger();
            }
            //面向人眼的效果
            NodeParent.transform.rotation = Camera.main.transform.rotation;
            // Keeps only the local yaw, so the menu turns toward the camera without tilting.
            NodeParent.transform.localEulerAngles = new Vector3(0, NodeParent.transform.localEulerAngles.y, 0);
            ShowOrHideSubTrigger(true, Vector3.one);

            NodeEffectCtrl(false);

            s_CurrentSubTrigger = NodeParent;
        }

        protected void ShowOrHideSubTrigger(bool isTrue, Vector3 m_Scale)
        {
            foreach (GameObject nodeMenu in m_NodeMenus)
            {
                BoxCollider nodeCollider = nodeMenu.GetComponentInChildren<BoxCollider>();
                nodeCollider.enabled = isTrue;
                nodeMenu.transform.localScale = m_Scale;
            }
        }

        public override void Open(float overTime = 0)
        {
            // Same delay rule as BaseTrigger: m_OpenTime minus overTime, never below zero.
            StartCoroutine("OnOpen", Mathf.Clamp(m_OpenTime - overTime, 0, float.PositiveInfinity));
        }

        private IEnumerator OnOpen(float time)
        {
            yield return new WaitForSeconds(time);
            m_Collider.enabled = true;
            // The marker appears together with the clickable zone.
            dianObj.SetActive(true);
        }

        public override void Close()
        {
            // Calls the empty base Close, stops a pending open, and hides both the zone collider
            // and the marker.
            base.Close();
            StopCoroutine("OnOpen");
            m_Collider.enabled = false;
            dianObj.SetActive(false);
        }

        protected void OnMouseUpAsButton()
        {
            if (m_ClickEvent != null)
            {
                m_ClickEvent.Invoke();
            }
        }

    }
}
