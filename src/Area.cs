/*
 * Each Area is one map slot where a room can sit. InitArea must run first: it works out the slot's
 * world centre and its rounded entry points, and registers both with pageDefence.obj. The pathing
 * and lookup methods later compare positions against those exact rounded values. scRoom stays null
 * until SetRoom copies in scTempRoom. Clicks are routed by GC.eDungeonUIType to building, monster
 * placement, exchange, upgrade or info actions. MonsterBatch only raises a flag, which LateUpdate
 * consumes once to play the sound and the spawn effect.
 */
using System.Collections.Generic;
using CALMENO;
using UnityEngine;

public class Area : MonoBehaviour
{
    public SpriteRenderer srArea;
    public GameObject goBuildChk;
    public SpriteRenderer srBuildChk;
    [HideInInspector]
    public Vector2 vBuildChkScale;
    public SpriteRenderer srAreaFrame;
    public long uAreaUID;
    [HideInInspector]
    public Room scRoom;
    /// <summary>
    /// Hidden by InitArea; SetRoom promotes it to scRoom.
    /// </summary>
    public Room scTempRoom;
    public Vector2 vCenterWorld;
    /// <summary>
    /// Each direction is scaled by fRoadDist to give the entry in listWayPointPos with the same
    /// index. That index also selects the matching entry in scRoom.listRoomInoutPos.
    /// </summary>
    public List<Vector2> listWayPointDir;
    public List<Vector2> listWayPointPos;
    public BoxCollider boxCollider;

    private float fTime;
    private bool bAutoBatch;
    private bool bMonsterBatch;

    protected float fRoadDist = 45.2f;
    protected float fRoomIntervalDist = 15f;

    /// <summary>
    /// After InitArea this holds the unrounded waypoint with the largest x. Vector2.zero is treated
    /// as "not yet set".
    /// </summary>
    public Vector2 vPortal = Vector2.zero;

    public float fRoomInterval
    {
        get
        {
            return fRoomIntervalDist;
        }
    }

    public bool isAdjacentAlter
    {
        get
        {
            // True when this area's UID appears in GC.listAdjacentAlter.
            return GC.listAdjacentAlter.Contains(uAreaUID);
        }
    }
    public void InitArea(long uID)
    {
        uAreaUID = uID;
        listWayPointPos = new List<Vector2>();
        vCenterWorld = GC.MapLocalPosToWorldPos(transform.position, new Vector2(0f, 0f));
        srAreaFrame.enabled = true;
        for (int i = 0; i < listWayPointDir.Count; i++)
        {
            Vector2 vRaw = vCenterWorld + new Vector2(fRoadDist * listWayPointDir[i].x, fRoadDist * listWayPointDir[i].y);
            // Rounds to two decimals so later Equals and Contains checks against other areas'
            // points match exactly. For example, x = 12.3456 becomes 1234.56, then 1235, then
            // 12.35.
            Vector2 vInoutPoint = new Vector2(Mathf.Round(vRaw.x * 100f) / 100f, Mathf.Round(vRaw.y * 100f) / 100f);
            listWayPointPos.Add(vInoutPoint);
            pageDefence.obj.AddAreaInout(uAreaUID, vInoutPoint);

            // The first waypoint always sets vPortal because of the zero sentinel; later ones
            // replace it only when their x is larger.
            if (vPortal == Vector2.zero || vRaw.x > vPortal.x)
            {
                vPortal = vRaw;
            }
        }
        // Resets the marker to hidden at normal scale and clears any room, so a re-initialised
        // area starts empty.
        RefreshBuilChk();
        scTempRoom.gameObject.SetActive(false);
        scRoom = null;
        pageDefence.obj.AddAreaCenter(vCenterWorld, this);
    }

    public void RefreshBuilChk(bool bMWRoom = false)
    {
        if (bMWRoom)
        {
            // The doubled scale is used when the room is the MW room.
            vBuildChkScale = new Vector2(2f, 2f);
        }
        else
        {
            vBuildChkScale = new Vector2(1f, 1f);
        }
        goBuildChk.SetActive(false);
        srBuildChk.color = new Color(0.44f, 0f, 0f);
    }

    public void SetRoom()
    {
        scRoom = scTempRoom;
    }

    void Update()
    {
        if (!goBuildChk.activeInHierarchy)
        {
            return;
        }
        // Uses unscaled time, so the pulse keeps running when the game is paused. fTime wraps
        // through 0..1 twice per real second. Sin(fTime·π) rises 0→1→0, so the scale swings
        // between 1.0 and 1.2 times the base; fTime 0.5 gives 1.2.
        fTime += Time.unscaledDeltaTime * 2f;
        if (fTime > 1f)
        {
            fTime--;
        }
        goBuildChk.transform.localScale = vBuildChkScale * (1f + Mathf.Sin(fTime * 3.14159274f) * 0.2f);
    }

    void LateUpdate()
    {
        // Set by MonsterBatch and cleared here, so the sound and effect play once per placement,
        // after that frame's updates. The particle effect plays only while the main view is
        // focused.
        if (bMonsterBatch)
        {
            UIMgr.PlaySoundOneShot("se_101_onbattle");
            if (pageDefence.obj.isFocusedMain)
            {
                ParticleMgr.Play("Spawn", scRoom.transform.position);
            }
            bMonsterBatch = false;
        }
    }

    /// <summary>
    /// Builds a hero's path through this area. It always starts with the centre, then optionally
    /// adds the room's entry, then the chosen exit waypoint. The hero's arrival point and all start
    /// positions are excluded. A waypoint shared with the MW room's area is taken at once,
    /// returning just the centre and that point. Waypoints further right than the hero are skipped
    /// at random with probability GC.fHeroRoamingRate.
    /// </summary>
    public List<Vector3> GetMovePoint(Vector2 vNowPoint)
    {
        List<Vector3> listMovePoint = new List<Vector3>();
        List<Vector3> listCandidate = new List<Vector3>();
        // Vector2 values convert implicitly to Vector3 with z = 0.
        listMovePoint.Add(vCenterWorld);
        for (int i = 0; i < listWayPointPos.Count; i++)
        {
            if (listWayPointPos[i].Equals(vNowPoint))
            {
                continue;
            }
            if (pageDefence.obj.dictStartPos.ContainsValue(listWayPointPos[i]))
            {
                continue;
            }
            if (vNowPoint.x < listWayPointPos[i].x && Random.Range(0f, 1f) < GC.fHeroRoamingRate)
            {
                continue;
            }
            if (pageDefence.obj.MWRoom.scArea.listWayPointPos.Contains(listWayPointPos[i]))
            {
                listMovePoint.Add(listWayPointPos[i]);
                return listMovePoint;
            }
            listCandidate.Add(new Vector3(listWayPointPos[i].x, listWayPointPos[i].y, 0f));
        }
        // If the random skip emptied the candidate list, it is rebuilt without the roaming roll.
        // If only the current point and start positions remain, the current point becomes the
        // only candidate so the hero turns back the way it came.
        if (listCandidate.Count == 0)
        {
            for (int j = 0; j < listWayPointPos.Count; j++)
            {
                if (listWayPointPos[j].Equals(vNowPoint))
                {
                    continue;
                }
                if (pageDefence.obj.dictStartPos.ContainsValue(listWayPointPos[j]))
                {
                    continue;
                }
                if (pageDefence.obj.MWRoom.scArea.listWayPointPos.Contains(listWayPointPos[j]))
                {
                    listMovePoint.Add(listWayPointPos[j]);
                    return listMovePoint;
                }
                listCandidate.Add(new Vector3(listWayPointPos[j].x, listWayPointPos[j].y, 0f));
            }
            if (listCandidate.Count == 0)
            {
                listCandidate.Add(new Vector3(vNowPoint.x, vNowPoint.y, 0f));
            }
        }
        // Picks one candidate uniformly at random.
        Vector3 vTarget = listCandidate[Random.Range(0, listCandidate.Count)];
        if (scRoom != null)
        {
            // Finds the target's index among the area waypoints and uses that same index to take
            // the room's entry point.
            listMovePoint.Add(scRoom.listRoomInoutPos[listWayPointPos.IndexOf(new Vector2(vTarget.x, vTarget.y))]);
        }
        listMovePoint.Add(vTarget);
        return listMovePoint;
    }

    /// <summary>
    /// Maps an area waypoint to the room entry with the same index, returning Vector2.zero when no
    /// waypoint matches exactly. A match reads scRoom, so a room must be set.
    /// </summary>
    public Vector2 GetNearRoomInoutPos(Vector3 vAreaInout)
    {
        Vector2 item = new Vector2(vAreaInout.x, vAreaInout.y);
        int i = 0;
        while (i < listWayPointPos.Count)
        {
            if (listWayPointPos[i].Equals(item))
            {
                return scRoom.listRoomInoutPos[i];
            }
            else
            {
                i++;
            }
        }
        return Vector2.zero;
    }

    /// <summary>
    /// Automatic placement skips refreshing and re-sorting the monster list.
    /// </summary>
    public void OnAutoMonsterBatch()
    {
        bAutoBatch = true;
        MonsterBatch(false);
    }

    /// <summary>
    /// Places the currently selected unplaced monster into this area's fight room by stamping it
    /// with the area UID and removing it from the waiting list. A room that is not a fight room
    /// only shows message UI0084. A room that cannot take a placement shows UI0044. An empty list
    /// or an out-of-range selection does nothing.
    /// </summary>
    public void MonsterBatch(bool bRefreshList = true)
    {
        if (!scRoom.eType.Equals(RoomType.eFight))
        {
            UIMgr.SetMsg(BData.GetStrings("UI0084"), true, false, string.Empty);
        }
        else {
            if (!scRoom.isPossibleBatch)
            {
                UIMgr.SetMsg(BData.GetStrings("UI0044"), true, false, string.Empty);
                return;
            }
            if (pageDefence.obj.listNonLocPlayerMon.Count == 0)
            {
                return;
            }
            if (pageDefence.obj.nSelectBatchMonsterPos < 0)
            {
                return;
            }
            if (pageDefence.obj.listNonLocPlayerMon.Count == 0)
            {
                return;
            }
            if (pageDefence.obj.nSelectBatchMonsterPos >= pageDefence.obj.listNonLocPlayerMon.Count)
            {
                return;
            }
            CALMENO.PlayerMonsterData playerMonsterData = pageDefence.obj.listNonLocPlayerMon[pageDefence.obj.nSelectBatchMonsterPos];
            playerMonsterData.uBattleArea = uAreaUID;
            pageDefence.obj.listNonLocPlayerMon.Remove(playerMonsterData);
            // Keeps the selection in range after removal. If the last item was removed, the
            // selection moves back one; if the list is now empty, it becomes -1.
            if (pageDefence.obj.nSelectBatchMonsterPos >= pageDefence.obj.listNonLocPlayerMon.Count)
            {
                pageDefence.obj.nSelectBatchMonsterPos = pageDefence.obj.listNonLocPlayerMon.Count - 1;
            }
            if (bRefreshList)
            {
                pageDefence.obj.RefreshBatchMonster();
                pageDefence.obj.RefreshBatchMonsterListSort(true);
            }
            bMonsterBatch = true;
            // Placing any monster marks the eSurvivalNoMonster quest as failed.
            GC.SetQuestFail(QuestType.eSurvivalNoMonster);
        }
        bAutoBatch = false;
    }

    private Vector3 vTouchStartPos = Vector2.zero;

    public void OnMouseDown()
    {
        // Records where the press began, so release can tell a tap from a drag.
        vTouchStartPos = Input.mousePosition;
    }

    public void OnMouseUpAsButton()
    {
        // A release more than 10 pixels from the press on either axis counts as a drag and is
        // ignored.
        if (vTouchStartPos.x + 10f < Input.mousePosition.x || vTouchStartPos.x - 10f > Input.mousePosition.x)
        {
            return;
        }
        if (vTouchStartPos.y + 10f < Input.mousePosition.y || vTouchStartPos.y - 10f > Input.mousePosition.y)
        {
            return;
        }
        if (pageDefence.obj == null || (pageDefence.obj != null && !pageDefence.obj.isFocusedMain))
        {
            return;
        }
        // Ignores the click if the pointer is over UI. Pointer 0, the mouse (-1) and the first
        // touch's finger are each checked.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
        {
            return;
        }
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(-1))
        {
            return;
        }
        if (Input.touchCount > 0)
        {
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return;
            }
        }
        // In build mode, dark-road areas cannot be selected and shrine rooms show UI0102. Other
        // areas become the build target and show the pulsing marker.
        if (GC.eDungeonUIType == UIActionType.eDungeonSet)
        {
            if (scRoom == null || !scRoom.eRoom.Equals(RoomKey.eDarkRoad))
            {
                pageDefence.obj.itemRightCard.gameObject.SetActive(false);
            }
            if (scRoom != null && scRoom.eRoom.Equals(RoomKey.eDarkRoad))
            {
                return;
            }
            if (scRoom != null && BData.GetRoom(scRoom.eRoom).eRoomType == RoomType.eShrine)
            {
                UIMgr.SetMsg(BData.GetStrings("UI0102"), true, false, string.Empty);
                return;
            }
            pageDefence.obj.itemLeftCard.gameObject.SetActive(false);
            pageDefence.obj.SetBuildArea(uAreaUID);
            goBuildChk.SetActive(true);
        }
        else if (GC.eDungeonUIType == UIActionType.eMonsterSet && scRoom != null)
        {
            MonsterBatch();
        }
        else if (GC.eDungeonUIType.Equals(UIActionType.eRoomSpecialModi) && scRoom != null)
        {
            if (scRoom.eRoom.Equals(RoomKey.eDarkRoad))
            {
                return;
            }
            else if (BData.GetRoom(scRoom.eRoom).eRoomType == RoomType.eShrine)
            {
                return;
            }
            // Only areas whose marker is already shown can be picked as material.
            if (goBuildChk.activeSelf)
            {
                pageDefence.obj.SelectSpecialModiMaterial(this.uAreaUID);
            }
        }
        else if (GC.eDungeonUIType == UIActionType.eRoomExchange && scRoom != null)
        {
            if (scRoom.eRoom.Equals(RoomKey.eDarkRoad))
            {
                return;
            }
            else if (BData.GetRoom(scRoom.eRoom).eRoomType == RoomType.eShrine)
            {
                return;
            }
            // An area is added to the exchange selection only once.
            if (goBuildChk.activeSelf && !pageDefence.obj.dictSelectRoomExchange.ContainsKey(this.uAreaUID))
            {
                pageDefence.obj.SelectExchangeRoom(this.uAreaUID);
            }
        }
        else if (GC.eDungeonUIType == UIActionType.eRoomUpgrade)
        {
            pageDefence.obj.SelectRoomUpgrade(this.uAreaUID);
        }
        else if (GC.eDungeonUIType == UIActionType.eNone)
        {
	        // With no action active, built rooms other than the MW room show their area data on
	        // the left card; anything else clears the card.
	        if (scRoom != null && scRoom.eRoom != RoomKey.eNone && scRoom.eRoom != RoomKey.eMWRoom)
            {
		        pageDefence.obj.SettingLeftCard(ItemType.eRoom, GC.GetPlayerAreaData(uAreaUID));
            }
            else
            {
                pageDefence.obj.SettingLeftCard(ItemType.eRoom, null);
            }
        }
        else if (GC.eDungeonUIType == UIActionType.eShowDungeonInfo)
        {
            // The MW room shows the global MW data; other areas show their own player area data.
            if (scRoom != null && scRoom.eRoom == RoomKey.eMWRoom)
            {
		        pageDefence.obj.ShowDungeonInfo(GC.current.dataMW, scRoom != null ? scRoom.listBatchMosnterData : null);
            }
            else
            {
		        pageDefence.obj.ShowDungeonInfo(GC.GetPlayerAreaData(uAreaUID), scRoom != null ? scRoom.listBatchMosnterData : null);
            }
        }
    }

    public void SetCollider(bool bEnable)
    {
        boxCollider.enabled = bEnable;
    }
}
