/*
 * Acts as one option row, or the main label, of a CustomDropbox. Init fills it from an OptionData,
 * and a click sends that option back to the dropbox that added it. Update and OnDisable close the
 * parent's list when input lands away from any row.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DropBoxItem : FontMgr {
    public Image imgBG;
	public Text textLabel;
    public Text textLabelLeft;
    public Image imgFront;
    public Image imgBack;

	public OptionData data;

	CustomDropbox parent;
	bool isMain;

    /// <summary>
    /// Holds the payload for one option. obj is handed back on selection, while the name, side text
    /// and sprites fill the row.
    /// </summary>
    public class OptionData {
        public CustomDropbox parent;
        public string strName;
        public string strIng;
		public Sprite spFront;
		public Sprite spBack;
		public Sprite spBackground;

        public object obj;

		public OptionData(object obj, string strName, string strIng, Sprite spFront = null, Sprite spBack = null, Sprite spBackground = null) {
			this.obj = obj;
			this.strName = strName;
			this.spFront = spFront;
			this.strIng = strIng;
			this.spBack = spBack;
			this.spBackground = spBackground;
		}
	}

    public void Update() {
        // Non-main rows react to any mouse release and every row reacts to Escape. The list closes
        // unless the selected UI object has the SortingItem tag that Init gives every row.
        if ((!isMain && Input.GetMouseButtonUp(0)) || (Input.GetKeyDown(KeyCode.Escape))) {
            GameObject selected = EventSystem.current.currentSelectedGameObject;
            if (selected != null && selected.tag == "SortingItem") {

            } else {
                if (parent != null && parent.isItemsOpen) parent.CloseOptions();
            }
        }
    }

    public void OnDisable() {
        if (parent != null && parent.isItemsOpen) parent.CloseOptions();
    }

    public void Start() {
        listText.Add(textLabel);
        FontConvert();
    }

    public void Init(OptionData data, CustomDropbox parent, bool isMain = false) {
        gameObject.tag = "SortingItem";
        this.parent = parent;
        this.data = data;
        this.isMain = isMain;
        textLabel.text = data.strName;
        var transform = this.transform as RectTransform;
        // Every row is given a fixed height of 33.
        transform.sizeDelta = new Vector2(transform.sizeDelta.x, 33);
        if (textLabelLeft != null) textLabelLeft.text = data.strIng;
        // The main label keeps its own front sprite yet always shows the front image.
        if(!isMain && data.spFront!= null) imgFront.sprite = data.spFront;
        if (data.spBack != null) imgBack.sprite = data.spBack;
        imgFront.gameObject.SetActive(isMain || data.spFront != null);
        imgBack.gameObject.SetActive(data.spBack != null);
        gameObject.SetActive(true);
    }

    #region Input
    public void OnClick() {
		if (data == null) return;
        // Routes through data.parent, which AddOption sets, not through the private parent field.
        data.parent.SelectOption(data);
	}
    #endregion
}
