/*
 * Shows or hides its own GameObject as an effect. With Disable, playing deactivates the object and
 * stopping reactivates it; with Enable the two are reversed, so stopping always undoes what
 * playing did.
 */
namespace CyriZo.Effect
{
    public class ToggleDisAbleEffect : BaseEffect
    {
        public AbleType m_AbleType = AbleType.Disable;
        public override string m_ChineseName
        {
            get
            {
                return "物体开关特效";
            }
        }
        public override void Init()
        {
            base.Init();
        }

        public override void PlayEff()
        {
            if (m_AbleType == AbleType.Disable)
            {
                this.gameObject.SetActive(false);
            }
            else if (m_AbleType == AbleType.Enable)
            {
                this.gameObject.SetActive(true);
            }
        }

        public override void StopEff()
        {
            if (m_AbleType == AbleType.Disable)
            {
                this.gameObject.SetActive(true);
            }
            else if (m_AbleType == AbleType.Enable)
            {
                this.gameObject.SetActive(false);
            }

            base.StopEff();
        }

        /// <summary>
        /// Selects what PlayEff does to the object; StopEff applies the opposite.
        /// </summary>
        public enum AbleType
        {
            Enable,
            Disable
        }
    }
}
