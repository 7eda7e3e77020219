using CALMENO;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 리스트 아이템 정렬 오브젝트 제어<br/>(컴포넌트 Sort_Touch, Sort_1, Sort_2로 구조가 변경됨)
/// </summary>
public class SortMgr : MonoBehaviour
{
    /// <summary> 터치로 정렬기준 바꾸는 Object(구버전 UI) </summary>
    public GameObject goTouchSort;

    /// <summary> 드랍다운으로 정렬기준 바꾸는 Object(신버전 UI) </summary>
    public CustomDropbox cDropBoxSort;

    /// <summary> 정렬 기준 표시 텍스트(구버전 UI) </summary>
    [Header("Sort_Touch")]
    public Text textSort;

    /// <summary> 최초 Init 처리여부 </summary>
    [HideInInspector]
    public bool isInit = false;

    /// <summary> 현재 정렬기준 </summary>
    private SortType eNowSort;

    /// <summary> 정렬리스트 </summary>
    private List<SortType> list;

    /// <summary> 현재 정렬기준의 index </summary>
    private int nIdx;

    /// <summary> 정렬기준 저장 키 값 </summary>
    private string strCmd;

    /// <summary> 정렬후 처리할 과정 </summary>
    private Action after;

    public object objItems;

    /// <summary>
    /// 정렬 방식 정의<br /><br />eHP = 체력순<br />eAtk = 공격력순<br />eDef = 방어력순<br />eLv = 레벨순<br />eGet = 획득순<br />eGrade = 희귀도순<br />eMental = 정신력순<br />eIsUpgradable = 단련 가능순<br />eNonBatch = 배치 안됨순<br />eSID = 몬스터종류순<br />eType = 배치구역 종류순<br />eRoomKey = 배치구역 종류순<br />eHPNonReverse = 체력순(역정렬 아님)<br />eAtkNonReverse = 공격력순(역정렬 아님)<br />eDefNonReverse = 방어력순(역정렬 아님)<br />eLvNonReverse = 레벨순(역정렬 아님)<br />eGetNonReverse = 획득순(역정렬 아님)<br />eGradeNonReverse = 희귀도순(역정렬 아님)<br />eMentalNonReverse = 정신력순(역정렬 아님)<br />eIsUpgradableNonReverse = 단련 가능순(역정렬 아님)
    /// </summary>
    public enum SortType
    {
        eNone = -1,
        eHP = 0,
        eAtk = 1,
        eDef = 2,
        eLv = 3,
        eGet = 4,
        eGrade = 5,
        eMental = 6,
        eIsUpgradable = 7,
        eNonBatch = 8,
        eSID = 9,
        eType = 10,
        eRoomKey = 11,
        eHPNonReverse = 12,
        eAtkNonReverse = 13,
        eDefNonReverse = 14,
        eLvNonReverse = 15,
        eGetNonReverse = 16,
        eGradeNonReverse = 17,
        eMentalNonReverse = 18,
        eIsUpgradableNonReverse = 19,
    }

    /// <summary>
    /// 역정렬 여부 체크
    /// </summary>
    /// <param name="eType"> 체크할 정렬 type </param>
    /// <returns> 0 = 정방향, 1 = 정방향이나 역방향표시가 필요없음, 2 = 역방향 </returns>
    public int CheckReverse(SortType eType)
    {
        // 0: sorted ascending, then reversed, and shown with ▼. 1: left ascending and shown with
        // ▲. 2: every other type (eSID, eType, eRoomKey, eNone) is reversed but shows no arrow.
        if (eType == SortType.eAtk ||
            eType == SortType.eDef ||
            eType == SortType.eGet ||
            eType == SortType.eGrade ||
            eType == SortType.eHP ||
            eType == SortType.eLv ||
            eType == SortType.eNonBatch ||
            eType == SortType.eIsUpgradable ||
            eType == SortType.eMental)
        {
            return 0;
        }

        if (eType == SortType.eHPNonReverse ||
            eType == SortType.eLvNonReverse ||
            eType == SortType.eAtkNonReverse ||
            eType == SortType.eDefNonReverse ||
            eType == SortType.eGetNonReverse ||
            eType == SortType.eGradeNonReverse ||
            eType == SortType.eMentalNonReverse ||
            eType == SortType.eIsUpgradableNonReverse)
        {
            return 1;
        }

        return 2;
    }
    /// <summary>
    /// True for results 0 and 2, so those orders are reversed after sorting; only the NonReverse
    /// types stay ascending.
    /// </summary>
    private bool isReserve
    {
        get {
            int nRev = CheckReverse(eNowSort);
            return nRev == 0 || nRev == 2;
        }
    }
    public void Start()
    {
        if (cDropBoxSort != null)
        {
            cDropBoxSort.gameObject.SetActive(true);

            if (goTouchSort != null)
            {
                goTouchSort.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 초기 몬스터 정렬 리스트 반환
    /// </summary>
    public List<SortType> listMonsterSortStan
    {
        get
        {
            return new List<SortType>()
            {
                SortType.eHP,
                SortType.eHPNonReverse,
                SortType.eAtk,
                SortType.eAtkNonReverse,
                SortType.eDef,
                SortType.eDefNonReverse,
                SortType.eLv,
                SortType.eLvNonReverse,
                SortType.eGet,
                SortType.eGetNonReverse,
                SortType.eGrade,
                SortType.eGradeNonReverse,
                SortType.eSID
            };
        }
    }

    /// <summary>
    /// 초기 포로 정렬 리스트 반환
    /// </summary>
    public List<SortType> listPrisonerSrotStan
    {
        get
        {
            return new List<SortType>()
            {
                SortType.eGet,
                SortType.eGetNonReverse,
                SortType.eGrade,
                SortType.eGradeNonReverse,
                SortType.eMental,
                SortType.eMentalNonReverse,
                SortType.eSID
            };
        }
    }

    /// <summary>
    /// 초기 Room 정렬 리스트 반환
    /// </summary>
    public List<SortType> listRoomSortStan
    {
        get
        {
            return new List<SortType>()
            {
                SortType.eLv,
                SortType.eLvNonReverse,
                SortType.eGrade,
                SortType.eGradeNonReverse,
                SortType.eRoomKey,
                SortType.eType,
                SortType.eGet,
                SortType.eGetNonReverse
            };
        }
    }

    /// <summary>
    /// 정렬 리스트 설정, 사용용도 컨텐츠마다 다름<br/>
    /// ObjectManageUI 상속받은 UI가 기본정렬 되어있지 않음. 정렬되어있지 않은 UI는 따로 Init하는 버튼을 추가하여 이 함수를 호출함<br/><br/>ObjectManageUI를 상속받는 UI는 이 함수가 이미 호출되어 있기 때문에 Sorting용 버튼을 추가할 필요가 없음.
    /// </summary>
    /// <param name="_list"></param>
    public void Init(List<SortType> _list, SortType eStart = SortType.eNone, string _strCmd = "", Action refresh = null, object objItems = null, bool isReverse = false)
    {
        if (_list == null)
        {
            return;
        }

        //정렬 리스트 등록
        list = _list;
        this.objItems = objItems;

        //정렬 후 처리할 결과 등록
        after = refresh;

        //전용 정렬 키 등록
        strCmd = _strCmd;

        //eStart = 리스트 등록 후 초기 정렬 시도
        if (eStart != SortType.eNone && list.Contains(eStart))
        {
            eNowSort = eStart;
        }

        //리스트에 저장하였던 정렬 값이 있으면 정렬 시도
        else if (GC.GetSorting(strCmd) != SortType.eNone && list.Contains(GC.GetSorting(strCmd)))
        {
            eNowSort = GC.GetSorting(strCmd);
        }

        //최초 정렬은 리스트에 추가한 순서대로 되도록 지정함
        else
        {
            eNowSort = list[0];
        }

        //초기 정렬 시 해당 인덱스 저장
        nIdx = list.IndexOf(eNowSort);

        //Dropdown 방식 오브젝트이면 dropbox에 list 처리됨
        if (cDropBoxSort != null && cDropBoxSort.gameObject.activeSelf)
        {
            SetDropbox(eNowSort);
            // The refresh runs right away in dropdown mode only; touch mode applies no sort here.
            if (refresh != null)
            {
                after();
            }

            // With isReverse, the option list pivots on its bottom edge and is anchored to the
            // top, so it opens upward.
            if (cDropBoxSort != null && cDropBoxSort.srList != null && isReverse)
            {
                RectTransform rtList = cDropBoxSort.srList.transform as RectTransform;
                rtList.pivot = new Vector2(0.5f, 0);
                rtList.anchorMax = new Vector2(1, 1);
                rtList.anchorMin = new Vector2(0, 1);
            }
        }
        else //터치 방식 버튼 처리
        {
            //정렬 이름 변경
            SetText();
        }

        //초기 등록함
        isInit = true;

        //오브젝트 활성화
        gameObject.SetActive(true);
    }

    public void SetDropbox(SortType eMainType)
    {
        cDropBoxSort.mgr = this;
        cDropBoxSort.ClearOption();

        for (int i = 0; i < list.Count; i++)
        {
            int nR = CheckReverse(list[i]);
            // Arrow label from CheckReverse; the entry matching eMainType is marked as the current
            // choice.
            cDropBoxSort.AddOption(new DropBoxItem.OptionData(list[i], SortingString(list[i]), nR == 0 ? "▼" : nR == 1 ? "▲" : string.Empty), list[i] == eMainType);
        }
    }

    /// <summary>
    /// 정렬 기준 다음 변경
    /// </summary>
    public void Next()
    {
        //초기 Init 처리가 되지 않았으면 함수 비활성화
        if (!isInit)
        {
            return;
        }

        //index 증가
        nIdx++;

        //index err
        if (nIdx < 0 || nIdx >= list.Count)
        {
            nIdx = 0;
        }

        //index에 해당하는 정렬 등록
        eNowSort = list[nIdx];

        //정렬상태에 맞게 오브젝트 이미지 변경
        SetText();
    }

    /// <summary>
    /// 해당 type으로 변경
    /// </summary>
    public void Next(SortType eNext)
    {
        // Unlike the touch Next, this sets any type even if it is absent from the list, and nIdx
        // is left unchanged.
        eNowSort = eNext;
        AddSorting();
        if (after != null)
        {
            after();
        }
    }

    /// <summary>
    /// 지정한 정렬 키에 현재 정렬값 등록<br/>
    /// 특정 UI마다 기존에 정렬해두었던 상태를 임시로 저장해두었다가 재등록할 때 사용
    /// </summary>
    public void AddSorting()
    {
        // An empty key means this list keeps no saved order.
        if (strCmd.Length == 0)
        {
            return;
        }
        GC.AddSorting(strCmd, eNowSort);
    }

    /// <summary>
    /// Every branch falls back to uID, so equal keys still sort the same way each time. A null item
    /// or an unhandled type returns 1.
    /// </summary>
    public int CalcSort(PlayerAreaData dataX, PlayerAreaData dataY)
    {
        if (dataX == null || dataY == null)
        {
            return 1;
        }

        RoomData rX = BData.GetRoom(dataX.eRoomID);
        RoomData rY = BData.GetRoom(dataY.eRoomID);

        switch (eNowSort)
        {
            //종류순(ROOM 필수)
            case SortType.eType:
                if (rX.eRoomType != rY.eRoomType)
                {
                    return rX.eRoomType.CompareTo(rY.eRoomType);
                }
                return dataX.uID.CompareTo(dataY.uID);

            //레벨순
            case SortType.eLv:
            case SortType.eLvNonReverse:
                // Level plus progress toward the next level. Example: level 5 at 0.3 gives 5.3,
                // which ranks above level 5 at 0.1.
                float flvx = dataX.nLevel + dataX.fNewExpRate;
                float flvy = dataY.nLevel + dataY.fNewExpRate;
                if (flvx != flvy)
                {
                    return flvx.CompareTo(flvy);
                }
                return dataX.uID.CompareTo(dataY.uID);

            //획득순
            case SortType.eGet:
            case SortType.eGetNonReverse:
                return dataX.uID.CompareTo(dataY.uID);

            //등급순
            case SortType.eGrade:
            case SortType.eGradeNonReverse:
                if (rX.byGrade != rY.byGrade)
                {
                    return rX.byGrade.CompareTo(rY.byGrade);
                }
                return dataX.uID.CompareTo(dataY.uID);

            //강화
            case SortType.eIsUpgradable:
            case SortType.eIsUpgradableNonReverse:
                if (dataX.isUpgradable != dataY.isUpgradable)
                {
                    return dataX.isUpgradable.CompareTo(dataY.isUpgradable);
                }
                return dataX.uID.CompareTo(dataY.uID);

            case SortType.eRoomKey:
                if (dataX.eRoomID != dataY.eRoomID)
                {
                    return dataX.eRoomID.CompareTo(dataY.eRoomID);
                }
                return dataX.uID.CompareTo(dataY.uID);
            default:
                return 1;
        }
    }

    /// <summary>
    /// 포로 데이터 정렬기준 등록된 데이터 CompareTo 실행(하단 Sort() 참조)
    /// </summary>
    public int CalcSort(PlayerPrisonerData dataX, PlayerPrisonerData dataY)
    {
        if (dataX == null || dataY == null)
        {
            return 1;
        }

        UnitData mdX = BData.GetUnit(dataX.sID);
        UnitData mdY = BData.GetUnit(dataY.sID);

        switch (eNowSort)
        {
            //획득순
            case SortType.eGet:
            case SortType.eGetNonReverse:
                return dataX.uID.CompareTo(dataY.uID);

            //등급순
            case SortType.eGrade:
            case SortType.eGradeNonReverse:
                if (mdX.byGrade != mdY.byGrade)
                {
                    return mdX.byGrade.CompareTo(mdY.byGrade);
                }
                return dataX.uID.CompareTo(dataY.uID);

            //정신력순
            case SortType.eMental:
            case SortType.eMentalNonReverse:
                // A prisoner under torture counts as 0 mental. The compare runs y against x, so
                // higher mental comes first before any reversal.
                float fmx = dataX.isTorture ? 0 : dataX.fMentalPer;
                float fmy = dataY.isTorture ? 0 : dataY.fMentalPer;
                if (fmx != fmy)
                {
                    return fmy.CompareTo(fmx);
                }
                return dataX.uID.CompareTo(dataY.uID);

            //몬스터종류순
            case SortType.eSID:
                if (dataX.sID != dataY.sID)
                {
                    return dataX.sID.CompareTo(dataY.sID);
                }
                return dataX.uID.CompareTo(dataY.uID);
            default:
                return 1;
        }
    }

    /// <summary>
    /// 몬스터 데이터 정렬기준 등록된 데이터 CompareTo 실행(하단 Sort() 참조)
    /// </summary>
    public int CalcSort(PlayerMonsterData dataX, PlayerMonsterData dataY)
    {
        if (dataX == null || dataY == null)
        {
            return 1;
        }

        // Base stats include the upgrade state of each monster.
        BattleStat bsX = GC.GetBaseStat(dataX, dataX.bUpgrade);
        BattleStat bsY = GC.GetBaseStat(dataY, dataY.bUpgrade);

        switch (eNowSort)
        {
            //체력순
            case SortType.eHP:
            case SortType.eHPNonReverse:
                if (bsX.fCalcHP != bsY.fCalcHP)
                {
                    return bsX.fCalcHP.CompareTo(bsY.fCalcHP);
                }
                return dataX.uID.CompareTo(dataY.uID);

            //공격력순
            case SortType.eAtk:
            case SortType.eAtkNonReverse:
                if (bsX.fCalcAtk != bsY.fCalcAtk)
                {
                    return bsX.fCalcAtk.CompareTo(bsY.fCalcAtk);
                }
                return dataX.uID.CompareTo(dataY.uID);

            //방어력순
            case SortType.eDef:
            case SortType.eDefNonReverse:
                if (bsX.fCalcDef != bsY.fCalcDef)
                {
                    return bsX.fCalcDef.CompareTo(bsY.fCalcDef);
                }
                return dataX.uID.CompareTo(dataY.uID);

            //레벨순
            case SortType.eLv:
            case SortType.eLvNonReverse:
                float flvx = dataX.nLevel + dataX.fNewExpRate;
                float flvy = dataY.nLevel + dataY.fNewExpRate;
                if (flvx != flvy)
                {
                    return flvx.CompareTo(flvy);
                }
                return dataX.uID.CompareTo(dataY.uID);

            //획득순
            case SortType.eGet:
            case SortType.eGetNonReverse:
                return dataX.uID.CompareTo(dataY.uID);

            //등급순
            case SortType.eGrade:
            case SortType.eGradeNonReverse:
                if (dataX.byGrade != dataY.byGrade)
                {
                    return dataX.byGrade.CompareTo(dataY.byGrade);
                }
                return dataX.uID.CompareTo(dataY.uID);

            //강화
            case SortType.eIsUpgradable:
            case SortType.eIsUpgradableNonReverse:
                if (dataX.isUpgradable != dataY.isUpgradable)
                {
                    return dataX.isUpgradable.CompareTo(dataY.isUpgradable);
                }
                return dataX.uID.CompareTo(dataY.uID);

            //배치순
            case SortType.eNonBatch:
                if (dataX.uBattleArea != dataY.uBattleArea)
                {
                    // Multiplying by -1 inverts the area order before the shared reversal.
                    return dataX.uBattleArea.CompareTo(dataY.uBattleArea) * -1;
                }
                return dataX.uID.CompareTo(dataY.uID);

            //몬스터종류순
            case SortType.eSID:
                if (dataX.sID != dataY.sID)
                {
                    return dataX.sID.CompareTo(dataY.sID);
                }
                return dataX.uID.CompareTo(dataY.uID);
            default:
                return 1;
        }
    }

    /// <summary>
    /// 몬스터 데이터 정렬 실행<br/>(보통 몬스터 리스트 받아온 다음 ~List.Sort() 함수 대신 사용)
    /// </summary>
    public void Sort(List<PlayerMonsterData> listData)
    {
        listData.Sort((x, y) =>
        {
            return CalcSort(x, y);
        });

        //반대순서로도 정렬해야 하는 경우
        if (isReserve)
        {
            listData.Reverse();
        }
    }

    /// <summary>
    /// [PlayerAreaData]데이터 정렬 실행<br/>(보통 몬스터 리스트 받아온 다음 ~List.Sort() 함수 대신 사용)
    /// </summary>
    public void Sort(List<PlayerAreaData> listData)
    {
        listData.Sort((x, y) =>
        {
            return CalcSort(x, y);
        });

        //반대순서로도 정렬해야 하는 경우
        if (isReserve)
        {
            listData.Reverse();
        }
    }

    public void Sort(List<long> listData, ItemType eType)
    {
        if (eType == ItemType.ePlayerMonster)
        {
            // An ID that finds no data gives null, which CalcSort answers with 1.
            listData.Sort((x, y) =>
            {
                PlayerMonsterData dataX = GC.GetPlayerMonster(x);
                PlayerMonsterData dataY = GC.GetPlayerMonster(y);
                return CalcSort(dataX, dataY);
            });
        }
        else if (eType == ItemType.ePlayerPrisoner)
        {
            listData.Sort((x, y) =>
            {
                PlayerPrisonerData dataX = GC.GetPlayerPrisoner(x);
                PlayerPrisonerData dataY = GC.GetPlayerPrisoner(y);
                return CalcSort(dataX, dataY);
            });
        }
        else if(eType == ItemType.eRoom)
        {
            listData.Sort((x, y) =>
            {
                PlayerAreaData dataX = GC.GetPlayerAreaData(x);
                PlayerAreaData dataY = GC.GetPlayerAreaData(y);
                return CalcSort(dataX, dataY);
            });

        }

        //반대순서로도 정렬해야 하는 경우
        if (isReserve)
        {
            listData.Reverse();
        }
    }

    /// <summary>
    /// 포로 데이터 정렬 실행<br/>(보통 몬스터 리스트 받아온 다음 ~List.Sort() 함수 대신 사용)
    /// </summary>
    public void Sort(List<PlayerPrisonerData> listData)
    {
        listData.Sort((x, y) =>
        {
            return CalcSort(x, y);
        });

        //반대순서로도 정렬해야 하는 경우
        if (isReserve)
        {
            listData.Reverse();
        }
    }

    /// <summary>
    /// 정렬 텍스트 세팅
    /// </summary>
    private void SetText()
    {
        // Touch mode also saves the new order under strCmd.
        textSort.text = SortingString(eNowSort);
        AddSorting();
    }

    /// <summary>
    /// A type and its NonReverse partner share a label; types not listed return an empty string.
    /// </summary>
    private string SortingString(SortType eType)
    {
        string tr = string.Empty;
        switch (eType)
        {
            case SortType.eAtkNonReverse:
                tr = BData.GetStrings("UI0150");
                break;
            case SortType.eAtk:
                tr = BData.GetStrings("UI0150");
                break;
            case SortType.eDefNonReverse:
                tr = BData.GetStrings("UI0151");
                break;
            case SortType.eDef:
                tr = BData.GetStrings("UI0151");
                break;
            case SortType.eGetNonReverse:
                tr = BData.GetStrings("UI0174");
                break;
            case SortType.eGet:
                tr = BData.GetStrings("UI0174");
                break;
            case SortType.eGradeNonReverse:
                tr = BData.GetStrings("UI0175");
                break;
            case SortType.eGrade:
                tr = BData.GetStrings("UI0175");
                break;
            case SortType.eHPNonReverse:
                tr = BData.GetStrings("UI0149");
                break;
            case SortType.eHP:
                tr = BData.GetStrings("UI0149");
                break;
            case SortType.eLvNonReverse:
                tr = BData.GetStrings("UI0173");
                break;
            case SortType.eLv:
                tr = BData.GetStrings("UI0173");
                break;
            case SortType.eMentalNonReverse:
                tr = BData.GetStrings("ui_sort_mental");
                break;
            case SortType.eMental:
                tr = BData.GetStrings("ui_sort_mental");
                break;
            case SortType.eIsUpgradable:
                tr = BData.GetStrings("ui_sort_nontraining");
                break;
            case SortType.eIsUpgradableNonReverse:
                tr = BData.GetStrings("ui_sort_nontraining");
                break;
            case SortType.eNonBatch:
                tr = BData.GetStrings("ui_sort_nonbatch");
                break;
            case SortType.eSID:
            case SortType.eRoomKey:
                tr = BData.GetStrings("ui_sort_unit_kind");
                break;
            case SortType.eType:
                tr = BData.GetStrings("ui_sort_type");
                break;
        }
        return tr;
    }
}
