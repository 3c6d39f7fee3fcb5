/*
 * Counts time toward mTimeLimit and keeps mTimeRate as the fraction done, from 0 to 1. update and
 * addTimeCount move the count up and clamp it at the limit, while inverseUpdate moves it down and
 * clamps it at 0. Each returns true on reaching its end and keeps returning true on further calls,
 * unless the looping overload rewinds the count.
 */
using UnityEngine;

namespace cynotor
{
	[System.Serializable]
    public class GameTimer
    {
        public float mTimeLimit;    //制限時間.
        public float mTimeCnt;    //カウント用.
        public float mTimeRate;  //制限時間をパーセントでいうと今何パーセントなのか.

        public GameTimer()
        {
            // reset leaves mTimeLimit untouched, so the default constructor starts with a limit of
            // 0.
            reset();
        }

        public GameTimer(float timeLimit)
        {
            reset();
            mTimeLimit = timeLimit;
        }

        /// <summary>
        /// リセット.
        /// </summary>
        public void reset()
        {
            mTimeCnt = 0;
            mTimeRate = 0;
        }

        /// <summary>
        /// true時にループする.
        /// </summary>
        public bool update(bool isLoop)
        {
            bool ret = this.update();
            if (ret && isLoop)
            {
                // Only the count is rewound, and mTimeRate stays at 1 until the next update.
                // Overshoot is lost: with limit 2, a count of 1.9 and a 0.2 step clamp to 2,
                // return true, then restart at 0.
                mTimeCnt = 0;
            }
            return ret;
        }

        /// <summary>
        /// 更新.
        /// 制限時間をこえるとtrueを返す.
        /// </summary>
        public bool update()
        {
            //バグチェック.
            //ゼロ除算.
            if (mTimeLimit == 0)
            {
                // A zero limit reports completion at once and leaves the count and rate unchanged,
                // which avoids the division below.
                return true;
            }
            mTimeCnt += Time.deltaTime;
			mTimeCnt = Mathf.Min(mTimeCnt, mTimeLimit);
            mTimeRate = mTimeCnt / mTimeLimit;

            if (mTimeCnt >= mTimeLimit)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// true時にループする.
        /// </summary>
        public bool inverseUpdate(bool isLoop)
        {
            bool ret = this.inverseUpdate();
            if (ret && isLoop)
            {
                // Rewinding to the limit restarts the countdown from full.
                mTimeCnt = mTimeLimit;
            }
            return ret;
        }

        /// <summary>
        /// 逆方向の更新.
        /// 0になるとtrueを返す.
        /// </summary>
        public bool inverseUpdate()
        {
            //バグチェック.
            //ゼロ除算.
            if (mTimeLimit == 0)
            {
                return true;
            }
            mTimeCnt -= Time.deltaTime;
            mTimeCnt = Mathf.Max(mTimeCnt, 0);
            mTimeRate = mTimeCnt / mTimeLimit;

            if (mTimeCnt <= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 割合を更新する.
        /// </summary>
        public void updateTimeRate()
        {
            // With a limit of 0, this float division yields NaN or infinity rather than throwing.
            mTimeRate = mTimeCnt / mTimeLimit;
        }
        /// <summary>
        /// タイマーを加算する.
        /// 制限時間を超えたらtrue.
        /// </summary>
        public bool addTimeCount(float time, bool isLoop)
        {
            bool ret = this.addTimeCount(time);
            if (ret && isLoop)
            {
                mTimeCnt = 0;
            }
            return ret;
        }

        /// <summary>
        /// タイマーを加算する.
        /// 制限時間を超えたらtrue.
        /// </summary>
        public bool addTimeCount(float time)
        {
            //バグチェック.
            //ゼロ除算.
            if (mTimeLimit == 0)
            {
                return true;
            }
            mTimeCnt += time;
			mTimeCnt = Mathf.Min(mTimeLimit, mTimeCnt);
            this.updateTimeRate();

            if (mTimeCnt >= mTimeLimit)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 今何パーセントかを返してくれる.
        /// </summary>
        public float getTimeRate()
        {
           // The rate is computed fresh here and is not stored in mTimeRate.
           return mTimeCnt / mTimeLimit;
        }

    }
}
