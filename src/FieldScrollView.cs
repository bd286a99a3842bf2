/*
 * Builds a vertical list of block tiles under a content root and keeps at most one boss tile in
 * that list. InitItems creates a tile per block id, continuing from the blocks already made, and
 * checks each id for a boss tile. On the boss-dead event the boss tile is destroyed and the
 * created blocks are rescanned from the start, so the tile moves to the next living boss.
 * LoadContent uses the loader that InitItems allocates, so InitItems must run first.
 * IsFieldItemVisible tests a tile's y position against the current scroll offset.
 */
using DG.Tweening;
using Game.SaveData;
using SydaTia.Game;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

public class FieldScrollView : TMonoSingleton<FieldScrollView>
{
    [SerializeField]
    private GameObject m_FieldItemPrefab;

    [SerializeField]
    private GameObject m_BossItemPrefab;

    [SerializeField]
    private Transform m_ContentRoot;

    [SerializeField]
    private VerticalLayoutGroup m_VirticaLayoutGroup;

    private int m_CurrentCount;

    /// <summary>
    /// Id passed to the boss fight panel; the click handler reads it when clicked, so it follows
    /// whichever boss tile was made last.
    /// </summary>
    private int m_BossId = 1;

    /// <summary>
    /// The single boss tile; while it is non-null, TryAddBossItem returns without creating another.
    /// </summary>
    private GameObject m_BossItem;

    private RectTransform m_ContentRT;

    private ResLoader m_ContentLoader;

    /// <summary>
    /// Numbering continues from m_CurrentCount: calling with 5 then 3 makes indices 0 to 4, then 5
    /// to 7, each offset by Define.BLOCK_START_ID.
    /// </summary>
    public void InitItems(int count)
    {
        m_ContentLoader = ResLoader.Allocate("BlockContentLoader");

        GameObject go = null;
        ItemView itemView = null;
        RegisterEvent();
        for (int i = m_CurrentCount; i < m_CurrentCount + count; ++i)
        {
            int id = Define.BLOCK_START_ID + i;
            go = GameObject.Instantiate(m_FieldItemPrefab, m_ContentRoot);
            itemView = go.GetComponent<ItemView>();
            itemView.SetItem(id);

            go.SetActive(true);
            // Once a boss tile exists, every later call here returns early, so only the first
            // qualifying block gets it.
            TryAddBossItem(id);
        }
        m_CurrentCount += count;
        m_ContentLoader.Recycle2Cache();
    }

    public GameObject LoadContent(int blockId, string prefabName, Transform root)
    {
        // A failed load recycles the loader and returns null, so callers must check the result.
        var asset = m_ContentLoader.LoadSync(prefabName);
        if (asset == null)
        {
            m_ContentLoader.Recycle2Cache();
            return null;
        }
        GameObject go = GameObject.Instantiate(asset) as GameObject;
        go.transform.parent = root;
        go.transform.SetAsFirstSibling();//让背景在ItemView的后面
        return go;
    }

    private void RegisterEvent()
    {
        TSingleton<EventSystem>.S.Register(EventID.OnBossDead, HandleEvent);
    }

    /// <summary>
    /// OnBossDead: the killed boss's tile goes, and the next living boss among the created blocks
    /// gets one.
    /// </summary>
    private void HandleEvent(int id, params object[] param)
    {
        Destroy(m_BossItem);
        m_BossItem = null;
        // The scan starts again from the first block, so the earliest block whose guarded boss
        // still lives gets the tile.
        for (int i = 0; i < m_CurrentCount; ++i)
        {
            TryAddBossItem(Define.BLOCK_START_ID + i);
        }
    }

    /// <summary>
    /// A boss on block id guards block id + 1. The first living one gets a tile right after block
    /// id, whose button opens its fight.
    /// </summary>
    private void TryAddBossItem(int id)
    {
        // Null when block id + 1 has no data, for example after the last block, and then no tile
        // is made.
        BlockData.BlockItemData guardedData = TSingleton<GameDataMgr>.S.GetBlockData().GetBlockItemData(id + 1);
        if (m_BossItem != null || guardedData == null || !TDBossConfigTable.CheckShouldCreateBoss(id)
            || TSingleton<GameDataMgr>.S.GetBossData().IsBossKilled(guardedData.bossId))
        {
            return;
        }

        m_BossId = guardedData.bossId;
        m_BossItem = GameObject.Instantiate(m_BossItemPrefab, m_ContentRoot);
        // The tile is placed by sibling index directly after the child named "block" plus the id,
        // so the layout shows it just below that block.
        m_BossItem.transform.SetSiblingIndex(m_ContentRoot.Find("block" + id).GetSiblingIndex() + 1);
        m_BossItem.SetActive(true);
        m_BossItem.GetComponent<Button>().onClick.AddListener(() =>
        {
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.BossFightPanel, null, m_BossId);
        });
    }

    /// <summary>
    /// Tweens each child after the first to the first child's y minus i steps. With the first child
    /// at y 0, height 200 and spacing 20, child 2 goes to y -440. The layout group is re-enabled
    /// once the half-second tweens have ended.
    /// </summary>
    private void RebuildContent()
    {
        var firstItemLocalPosition = m_ContentRoot.GetChild(0).transform.localPosition;
        // One step is the first child's height plus spacing, so all children are taken to share
        // that height.
        var size = m_ContentRoot.GetChild(0).rectTransform().sizeDelta.y + m_VirticaLayoutGroup.spacing;

        for (int i = 1; i < m_ContentRoot.childCount; i++)
        {
            //有动画
            m_ContentRoot.GetChild(i).DOLocalMoveY(firstItemLocalPosition.y - size * i, 0.5f);
        }

        this.CallWithDelay(() =>
        {
            //效验 offset or local anchored position 位置
            m_VirticaLayoutGroup.enabled = true;
        }, 0.6f);
    }

    public bool IsFieldItemVisible(float targetLocalPosY)
    {
        if (m_ContentRT == null)
        {
            m_ContentRT = m_ContentRoot.GetComponent<RectTransform>();
        }
        var contentPosY = m_ContentRT.anchoredPosition3D.y;
        // With a target y of -1000 and a content y of 800, posDis is 200. That lies between -300
        // and the screen height, so the tile counts as visible.
        var posDis = Mathf.Abs(targetLocalPosY) - contentPosY;
        if (posDis > -300 && posDis < Screen.height)
        {
            return true;
        }
        return false;
    }
}
