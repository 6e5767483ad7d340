/*
 * Serializable stat block for one car. Raw values are set in the Inspector, and some public
 * properties scale them by the car's level. Speed, Accelerate, OverRange and OilCapacity grow
 * linearly by a fixed percentage per level, and UpCost grows by a fixed amount per level. The
 * remaining properties return their raw values unchanged.
 */
using UnityEngine;

namespace LegendaryKart {
    //包括一些用于计算属性的封装字段
    //赛车的属性信息
    [System.Serializable]
    public class CarAttr
    {
        [UnityEngine.SerializeField]
        private int m_level = 1;
        public int Level 
        {
            get { return m_level; }
            // There is no range check; a level of 0 or below is stored as given, which reduces or
            // removes the level-based growth below.
            set { m_level = value; }
        }

        //速度属性数据封装
        [SerializeField]
        //*原始速度属性
        private float m_speed;
        private const float GROW_SPEED = 0.02f;
        //速度属性增长，每升一级*% 2%
        public float Speed
        {
            // Growth already applies at level 1: raw * 1.02 at level 1, raw * 1.2 at level 10,
            // with no cap.
            get { return m_speed * (1 + GROW_SPEED * m_level); }
        }
        //加速属性数据封装
        [SerializeField]
        //*原始加速数据
        private float m_accelerate;
        //加速属性增长 系数 4%
        private const float GROW_ACCELERATE = 0.04f;
        public float Accelerate
        {
            // For example, a raw value of 10 at level 5 gives 10 * (1 + 0.2) = 12.
            get { return m_accelerate * (1 + GROW_ACCELERATE * m_level); }
        }

        [SerializeField]
        //*原始侧向漂移
        private float m_overRange;
        private const float GROW_OVERRANGE = 0.05f;
        //侧向漂移属性数据封装
        public float OverRange
        {
            get
            {
                // 5% per level, so level 4 yields 1.2 times the raw value.
                return m_overRange * (1 + GROW_OVERRANGE * m_level);
            }
        }

        [SerializeField]
        //*原始油量数据
        private float m_oilCapacity;
        private const float GROW_OILCAPACITY = 0.04f;
        //油量属性数据封装
        public float OilCapacity
        {
            get
            {
                // Same 4% linear growth as acceleration; raw 100 at level 10 gives 140.
                return m_oilCapacity * (1 + GROW_OILCAPACITY * m_level);
            }
        }
        //超载相对于最高速度的比例
        [SerializeField]
        private float m_overSpeedUp;
        //* get 属性访问器
        public float OverSpeedUp
        {
            get
            {
                return m_overSpeedUp;
            }
        }
        //* 购买价格
        [SerializeField]
        private int m_price;
        public int Price
        {
            get
            {
                return m_price;
            }
        }
        //* 每秒消耗汽油量
        [SerializeField]
        private float m_oilCost;
        public float OilCost
        {
            get
            {
                return m_oilCost;
            }
        }
        //升级需要的价格
        [SerializeField]
        private int m_upCost;
        [SerializeField]
        private int m_grow_upCost;
        public int UpCost
        {
            get
            {
                // Level 1 costs exactly m_upCost; for example, a base of 100 and a step of 50 give
                // 200 at level 3.
                return m_upCost + (m_level - 1) * m_grow_upCost;
            }
        }
        //疾跑能量恢复时间*最大能量
        [SerializeField]
        private float m_sprintInterval;
        public float SprintInterval
        {
            get
            {
                return m_sprintInterval;
            }
        }
        //隐身能量恢复时间*最大能量
        [SerializeField]
        private float m_stealthInterval;
        public float StealthInterval
        {
            get
            {
                return m_stealthInterval;
            }
        }

        //护盾数量
        [SerializeField]
        private int m_shieldCount;
        public int ShieldCount
        {
            get
            {
                return m_shieldCount;
            }
        }
    }
}
