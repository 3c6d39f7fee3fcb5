/*
 * Keeps a fixed pool of sixteen fairies and six dark fairies and hands them out and takes them
 * back during play. Awake creates the whole pool once, under this object. The spawn methods scan
 * the pool from slot 0 for an inactive member, start it with Enter and record it in mFairyList or
 * mDarkFairyList. Every removal method works only through those lists, so a pooled fairy that is
 * not listed is never sent away or exploded here. The fairy count grows by one in endless time
 * attack, read from GameManager.NowMode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cynotor {
    //妖精管理クラス
    public class FairyManager : IMonoSingleton<FairyManager> {
        private const int MAX_FAIRY = 16;       // 妖精の最大値
        private const int MAX_DARK_FAIRY = 6;   // ダーク妖精の最大値
        [Header("妖精プレハブ")]
        public GameObject FairyPrefab;      // 妖精プレハブ
        [Header("ダーク妖精プレハブ")]
        public GameObject DarkFairyPrefab;  // ダーク妖精プレハブ
        [Header("時間座標")]
        public Vector3 TimerPos;            // 妖精が時間に移動するときの座標位置
        [Header("妖精色テーブル")]
        public Color[] ColorTable;          // 妖精に登録されている色データ

        /// <summary>
        /// Filled once in Awake and then only reused, so these sizes cap how many fairies of each
        /// kind can be out at once.
        /// </summary>
        Fairy[] mFairyArray;                // 妖精の出現してるデータ
        Fairy[] mDarkFairyArray;            // ダーク妖精の出現してるデータ

        /// <summary>
        /// Only members of these lists are reached by the removal methods. Order matters:
        /// DeleteFairy takes from the end and DeleteFairyUndo takes from the front.
        /// </summary>
        List<Fairy> mFairyList = new List<Fairy>();     // 妖精情報のリスト（時間エリアに登録した時に情報破棄）
        List<Fairy> mDarkFairyList = new List<Fairy>(); // ダーク妖精情報のリスト（時間エリアに登録した時に情報破棄）
        



        /// <summary>
        /// ColorTable must hold at least MAX_FAIRY entries, since pooled fairy i takes
        /// ColorTable[i]. Dark fairies get no color.
        /// </summary>
        void Awake() {
            mFairyArray = new Fairy[MAX_FAIRY];
            mDarkFairyArray = new Fairy[MAX_DARK_FAIRY];
            // 事前に妖精を生成しておき、表示をオフにしておく
            for(int i = 0; i < MAX_FAIRY; i++) {
                var fairy = Instantiate(FairyPrefab);
                fairy.transform.parent = transform;
                mFairyArray[i] = fairy.GetComponent<Fairy>();
                // 妖精の色を登録してあるカラーで割り振る
                mFairyArray[i].SetColor(ColorTable[i]);
            }
            // ダーク妖精もあらかじめ生成しておき、表示をオフにしておく
            for(int i=0;i<MAX_DARK_FAIRY;i++) {
                var darkFairy = Instantiate(DarkFairyPrefab);
                darkFairy.transform.parent = transform;
                mDarkFairyArray[i] = darkFairy.GetComponent<Fairy>();
            }
        }

        void Update() {
        }
        /*
          概要：妖精が出現する関数
          num：出現数（アタックモードの場合は自動的に＋１）
          delay：出現の待ち時間
        */
        public void EnterFairy(int num = 0, float delay = 0.2f) {
            // リストのクリア（妖精が時間に行かず、ゲーム終わったりした時の対策）
            mDarkFairyList.Clear();
            // Clearing only forgets earlier fairies. Nothing is called on them, so this method
            // does not explode or move them.
            mFairyList.Clear();

            if(GameManager.NowMode == GameManager.MODE.ENDLESS_TIMEATTACK) {
                num += 1;
            }
            int index = 0;
            // 発生している妖精データがあるときは別の妖精を指す
            for(int i = 0; i < num; i++) {
                // When the slot is busy, index moves on and i-- cancels the loop increment, so i
                // counts only placed fairies and sets their delay. Example: num 2, delay 0.2, slot
                // 0 active. i stays 0 while index moves to 1, so the first fairy placed waits 0
                // and the second 0.2. After a placement the next pass tests the same slot again.
                if(mFairyArray[index].IsActive()) {
                    index += 1;
                    // 妖精の限界発生数を超えた場合は、超えた分を警告してやめる
                    if(index >= MAX_FAIRY) {
                        Debug.LogError("妖精：これ以上生成できません");
                        // On overflow the rest of the requested count is dropped, and fairies
                        // already placed stay listed.
                        break;
                    }
                    i--;
                }
                else {
                    mFairyList.Add(mFairyArray[index]);
                    mFairyArray[index].Enter(i * delay);
                }
            }
        }
        /*
          概要：妖精一個出現する関数
          delay：出現の待ち時間
        */
        public void AddFairy(float delay = 0.0f) {
            // Same slot scan as EnterFairy, but it places at most one fairy. The loop ends through
            // the break after placing or when index reaches MAX_FAIRY.
            int index = 0;
            for(int i = 0; i < MAX_FAIRY; i++) {
                if(mFairyArray[index].IsActive()) {
                    index += 1;
                    if(index >= MAX_FAIRY) {
                        Debug.LogError("妖精：これ以上生成できません");
                        break;
                    }
                    i--;
                }
                else {
                    mFairyList.Add(mFairyArray[index]);
                    mFairyArray[index].Enter(delay);
                    break;
                }
            }
        }
        /*
          概要：ダーク妖精が出現する関数
        */
        public void EnterDarkFairy() {
            // A one-pass loop that uses i-- to retry the next slot. When all MAX_DARK_FAIRY slots
            // are active it places nothing and, unlike the normal fairy methods, logs nothing.
            int index = 0;

            for(int i = 0; i < 1; i++) {
                if(mDarkFairyArray[index].IsActive()) {
                    index += 1;
                    if(index >= MAX_DARK_FAIRY) {
                        break;
                    }
                    i--;
                }
                else {
                    mDarkFairyList.Add(mDarkFairyArray[index]);
                    mDarkFairyArray[index].Enter(0);
                }
            }
        }
        /*
          概要；妖精一人を時間に繰り出す関数
          リストそのものに対して処理を行うから、
          配列とかと異なって０から処理するのではなくいらないものを一番最後から削除していく
        */
        public void DeleteFairy() {
            // リストに登録されている妖精がいない場合はダーク妖精に置き換える
            if(mFairyList.Count <= 0) {
                // これで存在することが前提
                EnterDarkFairy();
                // With no listed fairy, a removal becomes a new dark fairy, so calls past zero
                // keep adding dark fairies until their pool is busy.
                return;
            }
            // 通常１人：背後に爆発を配置して消す
            mFairyList[mFairyList.Count - 1].Explode();
            // Takes the most recently listed fairy, the opposite end from DeleteFairyUndo.
            mFairyList.RemoveAt(mFairyList.Count - 1);
        }
        /*
          概要；現在出現している妖精、ダーク妖精全員を時間に繰り出す関数
        */
        public void AllDeleteFairy() {
            // 通常全員
            for(int i = mFairyList.Count - 1; i >= 0; i--) {
                // Walking backward lets RemoveAt(i) run inside the loop without skipping items,
                // and both lists end empty.
                mFairyList[i].GoTimer(TimerPos);
                mFairyList.RemoveAt(i);
            }
            // ダーク全員
            for(int i = mDarkFairyList.Count - 1; i >= 0; i--) {
                mDarkFairyList[i].GoTimer(TimerPos);
                mDarkFairyList.RemoveAt(i);
            }
        }
        /*
          概要：現在出現している妖精、ダーク妖精全員を背後で爆発して消す関数
        */
        public void AllExplodeFairy() {
            // 通常ぜんいん
            for(int i = mFairyList.Count-1;i>=0;i--) {
                // Same backward pass as AllDeleteFairy, but each fairy explodes where it is
                // instead of moving to TimerPos.
                mFairyList[i].Explode();
                mFairyList.RemoveAt(i);
            }
            // ダークぜんいん
            for(int i = mDarkFairyList.Count - 1; i >= 0; i--) {
                mDarkFairyList[i].Explode();
                mDarkFairyList.RemoveAt(i);
            }
        }
        /*
          概要：ゲームオーバー時妖精を戻していく演出
          add：操作可能領域に戻す妖精の数
          delete：時間に戻す妖精の数
            AllDelete->DeleteFair->EnterFairyと進む構造だから、
            EnterFairyの後の数を戻すと、DeleteFairyの機能とかぶるせいか不安定な動きになる
        */
        public void DeleteFairyUndo(int add,int delete) {
            // 操作可能領域領域に妖精を戻す処理
            for(int i=0;i<add;i++) {
                // Delays step by 0.2 seconds: add = 3 gives 0, 0.2 and 0.4.
                AddFairy(i*0.2f);
            }
            // deleteがマイナスの場合は、ダーク妖精の消去を行う
            if(delete<0) {
                // Any negative delete sends every listed dark fairy to TimerPos and skips normal
                // removal. Zero removes nothing.
                for(int i=mDarkFairyList.Count-1;i>=0;i--) {
                    mDarkFairyList[i].GoTimer(TimerPos);
                    mDarkFairyList.RemoveAt(i);
                }
                return;
            }
            // 通常妖精の消去を行う処理
            for(int i=0;i<delete;i++) {
                // Removes from the front, the oldest listed fairies. A delete larger than the list
                // just stops removing once the list is empty.
                if(mFairyList.Count > 0) {
                    mFairyList[0].Explode();
                    mFairyList.RemoveAt(0);
                }
            }
        }
    }
}
