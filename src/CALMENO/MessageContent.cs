namespace CALMENO
{
    /// <summary>
    /// A message box line: what was got (strName, of kind eType) and how ("get", ...).
    /// </summary>
    public class MessageContent
    {
        public ItemType eType;
        public string strName;
        public string strMessageType;

        public MessageContent(ItemType eType, string strName, string strMessageType)
        {
            this.eType = eType;
            this.strName = strName;
            this.strMessageType = strMessageType;
        }
    }
}
