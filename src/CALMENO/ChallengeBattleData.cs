using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A challenge battle: per difficulty step, the difficulty level and its reward (a key of listRewardType's kind).
    /// </summary>
    public class ChallengeBattleData
    {
        public ChallengeBattleKey eKey;
        public string strName;
        public string strDesc;
        public List<int> listDifficult = new List<int>();
        public List<ItemType> listRewardType = new List<ItemType>();
        public List<string> listReward = new List<string>();
        public List<int> listRewardCnt = new List<int>();
        public string strThumb;
        public Sprite thumb;
    }
}
