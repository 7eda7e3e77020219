using System.Collections.Generic;

namespace CALMENO
{
    /// <summary>
    /// A quest: its steps' targets (listMax) and rewards.
    /// </summary>
    public class QuestData
    {
        public QuestType eType;
        public QuestCategory eCategory;
        public string strName;
        public string strDesc;
        public int nDifficult;
        public List<int> listMax = new List<int>();
        public List<int> listReward = new List<int>();
    }
}
