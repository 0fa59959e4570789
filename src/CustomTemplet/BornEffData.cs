/*
 * Pairs the born-effect name from the templet data with the BornEffect asset loaded for it.
 * GameManager.LoadBornEffect stores the asset, and InitActor_New reads it back; it is null if
 * loading failed.
 */
using UnityEngine;


namespace CustomTemplet
{
    public class BornEffData
    {
        public string effName; // 特效类型

        private BornEffect bornEffect;


        /// <summary>
        /// 设定BornEffect
        /// </summary>
        /// <param name="bornEffect"></param>
        public void SetBornEffect(BornEffect bornEffect)
        {
            this.bornEffect = bornEffect;
        }

        /// <summary>
        /// 获取BornEffect
        /// </summary>
        /// <returns></returns>
        public BornEffect GetBornEffect()
        {
            return bornEffect;
        }
    }
}
