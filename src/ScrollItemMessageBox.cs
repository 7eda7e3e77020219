/*
 * Slides a notification row in from the left, keeps it for three seconds, and then either reuses
 * it for the next queued message or slides it out. Init removes its message from
 * GC.listWaitMessage, builds colored text from the message type, item type and name, and starts
 * Open. When Open finishes it sets isOpen, which lets Update count the display time and call
 * CloseAni. CloseAni calls Init again with the first waiting message, so the queue drains through
 * this same box.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CALMENO;

public class ScrollItemMessageBox : MonoBehaviour {
	public RectTransform rt;
	public Text textContent;
	public Image imgIcon;

	public Image imgBlind;
	private Color coBlind = Color.black;
	private MessageContent mc;

	public float fPosY;
	private bool isOpen;
	private float fCloseTime;
	private bool isClose;

	private Coroutine cr;
	private Coroutine crClose;

	public void Init(MessageContent mc, bool bOpenAni = true, bool bRefreshPos = false) {
		this.mc = mc;

		// Removing the message from the wait queue lets CloseAni pick the next message instead of
		// repeating this one.
		if (GC.listWaitMessage.Contains(mc)) GC.listWaitMessage.Remove(mc);

		string strContent = string.Empty;

		// Keeps the current vertical position, because every animation moves only along x.
		fPosY = rt.localPosition.y;

		if (bRefreshPos) {
			rt.localPosition = new Vector2(-300, fPosY);
		}


		imgBlind.rectTransform.offsetMin = Vector2.zero;

		// An unknown message type keeps the previous tint and adds no prefix, so the text starts
		// with ":".
		if (mc.strMessageType == "get") {
			coBlind = new Color(0.345098f, 1f, 0.3882353f, 0.8f) ;
			strContent = "<color='#58ff63'>" + BData.GetStrings("UI0332") + "</color>";
		}
		else if (mc.strMessageType == "remove") {
			coBlind = new Color(1f, 0.2039216f, 0.2039216f, 0.8f);
			strContent = "<color='#ff3434'>" + BData.GetStrings("ui_remove") + "</color>";
		}
		else if (mc.strMessageType == "complete") {
			coBlind = new Color(1f, 0.8235294f, 0f, 0.8f);
			strContent = "<color='#ffd200'>" + BData.GetStrings("UI0086") + "</color>";
		}

		strContent += ":";

		switch (mc.eType) {
			case ItemType.eUnit:
				strContent += BData.GetStrings("UI0012");
				imgIcon.sprite = ResourceMgr.GetEtcSprite("t_monster");
				break;
			case ItemType.eRelic:
				strContent += BData.GetStrings("UI0010");
				imgIcon.sprite = ResourceMgr.GetEtcSprite("box_icon");
				break;
			case ItemType.eBook:
				strContent += BData.GetStrings("ui_book");
				imgIcon.sprite = ResourceMgr.GetEtcSprite("book_icon");
				break;
			case ItemType.eRoom:
				strContent += BData.GetStrings("UI0065");
				imgIcon.sprite = ResourceMgr.GetEtcSprite("room_icon");
				break;
			case ItemType.eQuest:
				strContent += BData.GetStrings("UI0047");
				imgIcon.sprite = ResourceMgr.GetEtcSprite("quest_icon");
				break;
			default:
				break;
		}

		strContent += " '" + mc.strName + "'";

		textContent.text = strContent;

		isOpen = false;
		fCloseTime = 0;
		isClose = false;

		gameObject.SetActive(true);

		// Without the open animation, isOpen stays false and Update never closes the box on its
		// own.
		if (bOpenAni) OpenAni();
	}

	public void Update() {
		if (isOpen == false) return;

		fCloseTime += Time.unscaledDeltaTime;

		// isClose makes the close fire once per display; Init and Open reset it.
		if (isClose == false && fCloseTime >= 3f) {
			CloseAni();
			isClose = true;
			fCloseTime = 0;
		}
	}

	public void OpenAni() {
		Debug.Log("Open Message : " + textContent.text);
		if (cr != null) StopCoroutine(cr);

		cr = StartCoroutine(Open());
	}

	private IEnumerator Open() {
		imgBlind.gameObject.SetActive(true);
		imgBlind.color = coBlind;
		float fTime = 0f;

		// Slides from x -300 to 0 with a cubic ease-out in about 0.25 s, then shrinks the colored
		// blind from the left in about 0.22 s before the three-second timer starts.
		rt.localPosition = new Vector2(-300, fPosY);
		while (fTime < 1f) {
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 4f, 1f);
			rt.localPosition = new Vector2(-300f * (1 - Easing.Cubic.Out(fTime)), fPosY);
			yield return null;
		}

		fTime = 0;
		while (fTime < 1f) {
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 4.5f, 1f);
			imgBlind.rectTransform.offsetMin = new Vector2(300f * fTime, 0);
			yield return null;
		}

		imgBlind.gameObject.SetActive(false);
		isOpen = true;
		fCloseTime = 0f;
		isClose = false;
	}

	public void CloseAni() {
		int nCallBackCount = pageDefence.obj != null ? pageDefence.obj.listWaitOpening.Count : 0;

		if (GC.listWaitMessage.Count > 0) {
			// Reusing the box runs Init again, which plays the open animation for the next
			// message.
			Init(GC.listWaitMessage[0]);
		}
		else {
			SimpleCloseAni();
		}
	}

	public void SimpleCloseAni() {
		if (crClose != null) StopCoroutine(crClose);
		crClose = StartCoroutine(Close());
	}

	private IEnumerator Close() {
		float fTime = 0;
		rt.localPosition = new Vector2(0, fPosY);
		// A linear slide from 0 to -300 in 0.2 s, after which the row is deactivated.
		while (fTime < 1f) {
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 5f, 1f);
			rt.localPosition = new Vector2(-300f * fTime, fPosY);
			yield return null;
		}

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Hands over to whichever screen exists, the game-over popup first, so it can show its next
	/// waiting message box.
	/// </summary>
	public void AllClose() {
		if (PopupGameOver.single != null) {
			PopupGameOver.single.NextWaitMessageBox();
		}
		else if (pageDefence.obj != null) {
			pageDefence.obj.NextWaitMessageBox();
		}
	}
}
