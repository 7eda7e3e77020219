using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ScrollItemPlayerRoom : MonoBehaviour
{
    public Image imgRoomIcon;
    public Image imgFrame;
    public Image imgBG;
    public PlayerAreaData data;

    public void ItemActive()
    {
        if (imgBG != null)
        {
            // Resets the BG color, since disabling the BG of a newly added room changes its color.
            imgBG.color = new Color(1f, 0.92f, 0.77f); //새로 추가 된 방 BG를 비활성화 시키면 BG색이 바뀌므로 초기화
            imgBG.gameObject.SetActive(false);
        }
        gameObject.SetActive(true);
        imgRoomIcon.gameObject.SetActive(false);
        imgFrame.gameObject.SetActive(false);
    }
    public void InitItem(PlayerAreaData _data)
    {
        data = _data;

        imgRoomIcon.gameObject.SetActive(true);
        imgFrame.gameObject.SetActive(true);

        imgRoomIcon.sprite = BData.GetRoom(data.eRoomID).imgRoom;
        if (imgBG != null)
        {
            imgBG.color = new Color(1f, 0.92f, 0.77f); //새로 추가 된 방 BG를 비활성화 시키면 BG색이 바뀌므로 초기화
            imgBG.gameObject.SetActive(true);
        }

        gameObject.SetActive(true);
    }
}
