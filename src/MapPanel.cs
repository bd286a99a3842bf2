/*
 * Shows a world-map panel. On open it loads four detail sprites, sets the title, wires the close
 * and map buttons, and displays map 0. Selecting a map swaps the detail image and texts, and only
 * map 1 shows an unlock button with a cost, which stays non-interactable. Closing plays a click
 * sound and runs the hide animation, and the panel closes itself once hiding completes.
 */
using DG.Tweening;
using SydaTia.Game;
using Ixberex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapPanel : AbstractAnimPanel
{
#region Inspector properties

    [SerializeField] private Button[] m_MapImages;
    [SerializeField] private Image[] m_MapStateImg; //解锁未解锁状态图
    [SerializeField] private Text m_NameText;
    [SerializeField] private Text m_TitleText;
    [SerializeField] private Text m_DescriptionText;
    [SerializeField] private Text m_UnlockMoneyText;
    [SerializeField] private Image m_DetailImg;
    [SerializeField] private Button m_UnlockBtn;
    [SerializeField] private Button m_CloseBtn;

#endregion

#region Panel Logic

    /// <summary>
    /// Detail sprites indexed by map number 0 to 3. The array is filled on every open, so
    /// SelectedWorldMap must only run after OnPanelOpen has built it.
    /// </summary>
    Sprite[] m_MapDetailSprite;

    protected override void OnPanelOpen(params object[] args)
    {
        base.OnPanelOpen(args);

        m_MapDetailSprite = new Sprite[4];
        m_MapDetailSprite[0] = SpriteLoader.S.GetSpriteByName("map_Country_Britain");
        m_MapDetailSprite[1] = SpriteLoader.S.GetSpriteByName("map_Country_japan");
        m_MapDetailSprite[2] = SpriteLoader.S.GetSpriteByName("map_Country_Mexico");
        m_MapDetailSprite[3] = SpriteLoader.S.GetSpriteByName("map_Country_usa");

        m_TitleText.text = TDLanguageTable.Get("MapPanel_Title");
        InitBtn();

        int curMap = 0;
        SelectedWorldMap(curMap);
    }

    private void InitBtn()
    {
        m_CloseBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
            HideSelfWithAnim();
        });

        // The loop visits four buttons but attaches handlers only to indexes 0 and 1. index is
        // copied on each pass so every lambda captures its own value rather than the final loop
        // counter.
        for (int i = 0; i < 4; i++)
        {
            int index = i;
            if (i < 2)
                m_MapImages[index].onClick.AddListener(() =>
                {
                    SelectedWorldMap(index);
                });
        }
    }

    private void SelectedWorldMap(int index)
    {
        // The map 1 texts are written first as defaults for every index and then overwritten for
        // index 1. An index outside 0 to 3 throws on the sprite lookup.
        m_NameText.text = TDLanguageTable.Get("MapPanel_Name1");
        m_DescriptionText.text = TDLanguageTable.Get("MapPanel_Des1");
        m_DetailImg.sprite = m_MapDetailSprite[index];

        if (index == 1)
        {
            m_NameText.text = TDLanguageTable.Get("MapPanel_Name2");
            m_DescriptionText.text = TDLanguageTable.Get("MapPanel_Des2") + "\r\n" + TDLanguageTable.Get("MapPanel_Tip2");
            m_UnlockBtn.gameObject.SetActive(true);
            m_UnlockMoneyText.text = StringHelper.FormatBigMoney((TDBlockConfigTable.GetUnlockCoinCost(1044)));

            m_UnlockBtn.interactable = false;
        }
        else
        {
            m_UnlockBtn.gameObject.SetActive(false);
        }
    }

    protected override void OnPanelHideComplete()
    {
        base.OnPanelHideComplete();
        CloseSelfPanel();
    }

#endregion
}
