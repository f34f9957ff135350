/*
 * Drives the pre-game waiting screen. Start wires the buttons and the name field to handlers that
 * forward to the save, game and UI managers. OnEnable loads the saved name and the vibration icon.
 * Update redraws the rank badge whenever the saved player level changes. Pressing play sets normal
 * game mode and marks the UI ready, and LevelUp pops the rank box with a short tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// 等待玩家开始的画布
public class WaitingUI : MonoBehaviour {

    [Header("震动开关")]
    public GameObject shakeGameObject;
    [Header("开关图片")]
    public Sprite[] shakeImages;

    [Header("皮肤上一个")]
    public GameObject skinLeftBtn;
    [Header("皮肤下一个")]
    public GameObject skinRightBtn;

    [Header("表情上一个")]
    public GameObject emojiLeftBtn;
    [Header("表情下一个")]
    public GameObject emojiRightBtn;

    [Header("段位")]
    public GameObject levelBox;
    [Header("段位名称")]
    public GameObject levelText;
    [Header("段位图标")]
    public GameObject levelImage;

    [Header("名字输入域")]
    public GameObject nameInput;

    [Header("开始")]
    public GameObject playBtn;

    int playerLevelID;
    CarLevelItem currentPlayerLevel;

    // Use this for initialization
    void Start () {

        Button playBtnClick = playBtn.GetComponent<Button>();
        Button skinLeftBtnClick = skinLeftBtn.GetComponent<Button>();
        Button skinRightBtnClick = skinRightBtn.GetComponent<Button>();
        Button shakeGameObjectBtn = shakeGameObject.GetComponent<Button>();
        InputField nameInputField = nameInput.GetComponent<InputField>();

        //设置点击
        playBtnClick.onClick.AddListener(PlayAction);
        //震动开关
        shakeGameObjectBtn.onClick.AddListener(ChangeShakeAction);

        //打开玩家皮肤
        skinLeftBtnClick.onClick.AddListener(() => { SkinAction(false); });
        skinRightBtnClick.onClick.AddListener(() => { SkinAction(true); });

        emojiLeftBtn.GetComponent<Button>().onClick.AddListener(() => { EmojiAction(false); });
        emojiRightBtn.GetComponent<Button>().onClick.AddListener(() => { EmojiAction(true); });

        // Saves the name once editing ends, not on every keystroke.
        nameInputField.onEndEdit.AddListener((string str) => { InputAction(); });
    }

    void Update() {
        // The cached id keeps text, colours and sprite from being reloaded every frame; they
        // refresh only when the saved level changes.
        if (playerLevelID != SaveManager.Instance.playerLevel ) {
            playerLevelID = SaveManager.Instance.playerLevel;
            Image levelSprite = levelImage.GetComponent<Image>();
            currentPlayerLevel = CarLevelItem.GetCarLevel(SaveManager.Instance.playerLevel);
            if (currentPlayerLevel != null)
            {
                Text level = levelText.GetComponent<Text>();
                // The label is the localized grade followed by the level number, separated by a
                // space.
                level.text = Singleton<Localization>.instance.GetText(currentPlayerLevel.grade) + " " + currentPlayerLevel.level;
                string[] color = currentPlayerLevel.font.Split(',');
                // font and outline hold comma-separated 0–255 channels, so "255,128,0" becomes (1,
                // 0.502, 0) with alpha 1; fewer than three parts or non-numeric parts throw.
                level.color = new Color(int.Parse(color[0]) / 255f, int.Parse(color[1]) / 255f, int.Parse(color[2]) / 255f);

                string[] outlineColor = currentPlayerLevel.outline.Split(',');
                levelText.GetComponent<Outline>().effectColor = new Color(int.Parse(outlineColor[0]) / 255f, int.Parse(outlineColor[1]) / 255f, int.Parse(outlineColor[2]) / 255f);


                // The sprite is loaded from a Resources path built from the level's icon field.
                levelSprite.sprite = Resources.Load<Sprite>("UI/Wating/ranklevel_" + currentPlayerLevel.icon);
            }
        }
    }


    void OnEnable()
    {
        nameInput.GetComponent<InputField>().text = SaveManager.Instance.playerName;
        // Refreshes on every enable so the icon matches the stored setting.
        UpdateShakeImage ();
    }

    //震动开关
    public void ChangeShakeAction() {
        // Passes the inverse of the current disableShake flag to SaveShake, then redraws the icon
        // from the stored value.
        bool isOpen = SaveManager.Instance.disableShake ? false : true;
        SaveManager.Instance.SaveShake (isOpen);
        UpdateShakeImage ();
    }

    //更新震动图片
    void UpdateShakeImage() {
        // Index 0 shows while shaking is disabled and index 1 otherwise, so the array needs at
        // least two sprites.
        shakeGameObject.GetComponent<Image>().sprite = SaveManager.Instance.disableShake ? shakeImages[0] : shakeImages[1];
    }

    //开始游戏
    public void PlayAction() {
        GameManager.Instance.gameMode = GameMode.GameModeNormal;
        UIManager.Instance.hasReady = true;
    }

    /// <summary>
    /// 设置
    /// </summary>
    public void SettingAction()
    {
        GameObject.Instantiate(UIManager.Instance.settingPrefab);
    }

    //皮肤
    public void SkinAction(bool next)
    {
        GameManager.Instance.ChangePlayerCarSkin(next);
    }

    //表情
    public void EmojiAction( bool next)
    {
        GameManager.Instance.ChangePlayerCarEmoji(next);
    }

    //输入
    public void InputAction()
    {
        InputField nameInputField = nameInput.GetComponent<InputField>();
        SaveManager.Instance.SavePlayerName(nameInputField.text);
    }

    //升级动效
    public void LevelUp() {
        // Waits 1s and grows to 1.4x over 0.25s; Append then starts at the sequence end (1.25s)
        // and shrinks it back, finishing at 1.5s, with z kept at 1.
        Sequence s = DOTween.Sequence();
        s.Insert(1f, levelBox.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.25f).SetEase(Ease.InQuad));
        s.Append(levelBox.transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f).SetEase(Ease.OutQuad));
    }
}
