using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// An action card of the task tree; nRate weighs the draw.
    /// </summary>
    public class ActionData
    {
        public TaskKey eKey;
        public TaskType eType;
        public string strName;
        public string strDesc;
        public int nRate;
        public string strSprite;
        public Sprite spriteMini;
    }
}
