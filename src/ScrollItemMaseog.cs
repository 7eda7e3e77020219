/*
 * Displays a maseog count and can play a collect animation. Init shows the count with thousands
 * separators. GetAnimation starts Get, which spins the icon one full turn around Y with a quartic
 * ease and, past the halfway point, swaps to a second sprite and plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CALMENO;

public class ScrollItemMaseog : MonoBehaviour {
	public Image imgMaseog;
	public Text textMaseog;
	public RectTransform rt;

	private int nMaseogCnt;

	public void Init(int nMCnt, bool bOpen = true) {
		nMaseogCnt = nMCnt;
		imgMaseog.sprite = ResourceMgr.GetEtcSprite ("maseog");
		textMaseog.text = nMCnt.ToString ("N0");

		gameObject.SetActive(bOpen);
	}

	public void GetAnimation(int nSpd) {
		StartCoroutine(Get(nSpd));
	}

	private IEnumerator Get(int nSpd) {
		float fTime = 0;
		float fRate = 0;
		bool bImgChange = false;

		imgMaseog.sprite = ResourceMgr.GetEtcSprite ("maseog");
		rt.localRotation = Quaternion.Euler(0, 0, 0);

		while (true) {
			// nSpd scales the speed: with 1 the spin takes about 0.67 s, with 2 about 0.33 s. It
			// must be positive for fTime to reach 1 and end the loop.
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 1.5f * nSpd, 1);
			fRate = Easing.Quartic.InOut (fTime);

			rt.localRotation = Quaternion.Euler(0, 360f * fRate, 0);

			if (!bImgChange && fTime > 0.5f) {
				bImgChange = true;
				imgMaseog.sprite = ResourceMgr.GetEtcSprite ("maseog_b");
				UIMgr.PlaySoundOneShot("DropGems08_getMs");
			}

			// The exact comparison holds because Mathf.Min clamps fTime to exactly 1.
			if (fTime == 1)
				break;

			yield return null;
		}
	}
}
