using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using CALMENO;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
#if UNITY_IOS
#endif

public partial class GC : MonoBehaviour
{
    #region BattleArea
    public static BattleAreaData UpgradeBattleArea(BattleAreaData data, PlayerAreaData pData)
    {
        data = data.copy;

        data.uID = pData.uID;
        data.eRoomID = pData.eRoomID;
        data.fValue1 = pData.fValue1;
        data.fValue2 = pData.fValue2;
        data.fDamage = pData.fDamage;
        data.nUpgrade = pData.nUpgrade;

        data.arrBuffKey = new BuffKey[pData.arrBuffKey.Length];

        for (int x1 = 0; x1 < data.arrBuffKey.Length; x1++)
        {
            data.arrBuffKey[x1] = pData.arrBuffKey[x1];
        }

        data.arrBuffValue = new int[pData.arrBuffValue.Length];

        for (int x2 = 0; x2 < data.arrBuffValue.Length; x2++)
        {
            data.arrBuffValue[x2] = pData.arrBuffValue[x2];
        }

        CalcBattleArea(data);

        return data;
    }

    public static void CalcBattleArea(BattleAreaData data)
    {
        bool isTrap = BData.GetRoom(data.eRoomID).eRoomType == RoomType.eTrap;
        for (int i = 0; i < data.arrBuffKey.Length; i++)
        {
            switch (data.arrBuffKey[i])
            {
            case BuffKey.eBurn:
                if (data.fBurnBonus > 0)
                    data.arrBuffValue[i] = Mathf.CeilToInt(data.arrBuffValue[i] * (1f + data.fBurnBonus));

                if (isBookRead(BookKey.eFireSong))
                    data.fDamage += data.arrBuffValue[i];
                break;

            case BuffKey.eShock:
                if (data.fShockBonus > 0)
                    data.arrBuffValue[i] = Mathf.CeilToInt(data.arrBuffValue[i] * (1f + data.fShockBonus));
                break;

            case BuffKey.ePoison:
                if (data.fPoisonBonus > 0)
                    data.arrBuffValue[i] = Mathf.CeilToInt(data.arrBuffValue[i] * (1f + data.fPoisonBonus));
                break;

            case BuffKey.eSlow:
                if (data.fSlowBonus > 0)
                    data.arrBuffValue[i] = Mathf.CeilToInt(data.arrBuffValue[i] * (1f + data.fSlowBonus));
                break;

            case BuffKey.eFear:
                if (data.eRoomID == RoomKey.ePrisonFear1 || data.eRoomID == RoomKey.ePrisonFear2)
                    data.arrBuffValue[i] = Mathf.RoundToInt(current.dictPrisoner.Count * data.fValue2);
                break;

            case BuffKey.eCorrupt:
                if (data.eRoomID == RoomKey.ePrisonFear1 || data.eRoomID == RoomKey.ePrisonFear2)
                    data.arrBuffValue[i] = Mathf.RoundToInt(current.dictPrisoner.Count * data.fValue2);
                break;

            case BuffKey.eCorpsebomb:
                if (data.fCorpsebombBonus > 0)
                    data.arrBuffValue[i] = Mathf.CeilToInt(data.arrBuffValue[i] * (1f + data.fCorpsebombBonus));
                break;
            }
        }

        if (data.fTrapDmgBonus > 0)
            data.fDamage *= (1f + data.fTrapDmgBonus);
    }

    public static void RefreshBattleArea()
    {
        dictBattleArea.Clear();

        BattleAreaData data;
        float nPrisonerCount = current.dictPrisoner.Count;

        foreach (KeyValuePair<long, PlayerAreaData> x in current.dictAreaBlueprint)
        {
            data = CreateNewBattleArea(x.Value);
            dictBattleArea.Add(data.uID, data);
        }

        List<long> listAdjacent = new List<long>();
        foreach (KeyValuePair<long, BattleAreaData> x in dictBattleArea)
        {
            if (!dictAdjacentArea.ContainsKey(x.Key)) continue;

            data = dictBattleArea[x.Key];

            data.fBurnBonus += GetBookReadValue(BookKey.eTrapBurn);
            data.fShockBonus += GetBookReadValue(BookKey.eTrapShock);
            data.fPoisonBonus += GetBookReadValue(BookKey.eTrapPoison);
            data.fSlowBonus += GetBookReadValue(BookKey.eTrapSlow);

            switch (x.Value.eRoomID)
            {
            case RoomKey.eArena: data.fMonsterAtkBonus    += x.Value.fValue1; break;
            case RoomKey.eBarrier: data.fMonsterDefBonus  += x.Value.fValue1; break;
            case RoomKey.eSwordShield:
                data.fMonsterAtkBonus    += x.Value.fValue1;
                data.fMonsterDefBonus    += x.Value.fValue2;
                break;
            case RoomKey.eGiant:
            case RoomKey.eDoubleGiant:
            case RoomKey.eTripleGiant:
                data.fMonsterHPBonusRate  *= x.Value.fValue1;
                data.fMonsterAtkBonusRate *= x.Value.fValue2;
                break;
            case RoomKey.eHugeRoom:   data.fMonsterHPBonusRate *= 1f + x.Value.fValue1; break;
            case RoomKey.eSmashBattle:
                data.fMonsterHPBonusRate  *= 1f + x.Value.fValue1;
                data.fMonsterAtkBonusRate *= 1f + x.Value.fValue1;
                break;
            case RoomKey.eAbsolute: 
                data.fMonsterHPBonusRate  *= 1f + x.Value.fValue1;
                data.fMonsterAtkBonusRate *= 1f + x.Value.fValue1;
                data.fMonsterDefBonusRate *= 1f + x.Value.fValue1;
                data.fMonsterAspBonusRate += x.Value.fValue2;
                break;
            case RoomKey.ePrisonBattle1:
            case RoomKey.ePrisonBattle2:
                data.fMonsterHPBonusRate *= 1f + (x.Value.fValue2 * nPrisonerCount);
                data.fMonsterAtkBonusRate *= 1f + (x.Value.fValue2 * nPrisonerCount);
                data.fMonsterDefBonusRate *= 1f + (x.Value.fValue2 * nPrisonerCount);
                break;
            case RoomKey.eBattle:  
                data.fMonsterHPBonus    += x.Value.fValue1; 
                break;
            case RoomKey.eHaste:      data.fMonsterAspBonusRate += x.Value.fValue1; break;
            case RoomKey.eAmbush:     data.fMonsterAtkBonus     += arrRoomCount[2] * x.Value.fValue1; break;
            case RoomKey.eSolitude:   data.fMonsterAtkBonus     += (arrRoomCount[1] + arrRoomCount[2] + arrRoomCount[3]) * x.Value.fValue1; break;
            }

            listAdjacent = dictAdjacentArea[x.Key];
            for (int i = 0; i < listAdjacent.Count; i++)
            {
                data = dictBattleArea[listAdjacent[i]];
                switch (x.Value.eRoomID)
                {
                case RoomKey.eRevenge:       data.fHitDmgToRage += x.Value.fValue1; break;
                case RoomKey.eBloodShield:   data.fHitDmgToArmor += x.Value.fValue1; break;
                case RoomKey.eFlameBlossom:  data.fBurnBonus += x.Value.fValue1; break;
                case RoomKey.ePoisonousWeed:  data.fPoisonBonus += x.Value.fValue1; break;
                case RoomKey.eThunderBlossom: data.fShockBonus += x.Value.fValue1; break;
                case RoomKey.eSpecialOperation: data.fTrapDmgBonus += x.Value.fValue1; break;
                case RoomKey.eBlacksmith: data.fMonsterAtkBonusRate2 += x.Value.fValue1; break;
                case RoomKey.ePrisonBattle2: 
                    data.fMonsterDefBonusRate *= 1f + (x.Value.fValue2 * nPrisonerCount);
                    data.fMonsterAtkBonusRate *= 1f + (x.Value.fValue2 * nPrisonerCount);
                    data.fMonsterHPBonusRate *= 1f + (x.Value.fValue2 * nPrisonerCount);
                    break;
                case RoomKey.eFoundry: data.fMonsterDefBonusRate  *= 1f + x.Value.fValue1; break;
                }
            }
        }

        foreach (KeyValuePair<long, BattleAreaData> x in dictBattleArea)
        {
            CalcBattleArea(x.Value);
        }
    }

    public static bool isPlayingChallenge(ChallengeBattleKey ekey)
    {
        if (current.eBattleMode != BattleMode.eChallenge) return false;
        if (current.eChallengeBatteKey != ekey) return false;

        return true;
    }
    #endregion

    #region ItemStore
    public static void RefreshRebirthStoreFactor()
    {
        dictRebirthStoreFactor.Clear();
        dictRebirthStoreTotalBuyCount.Clear();

        List<RebirthStoreData> list = new List<RebirthStoreData>(BData.dictRebirthStore.Values);

        for (int i = 0; i < list.Count; i++)
        {
            int buyCnt = CalcRebirthStoreTotalBuyCnt(list[i].eKey);
            if (buyCnt > 0)
            {
                dictRebirthStoreTotalBuyCount.Add(list[i].eKey, buyCnt);
            }

            if (list[i].eCategory != RebirthStoreCategory.eUp && list[i].eCategory != RebirthStoreCategory.eFunction)
                continue;
            
            float factor = buyCnt * list[i].fValue;
            dictRebirthStoreFactor.Add(list[i].eKey, factor);
        }
        
        BData.aryRoomGradeRate = new int[]{100, 35, 10, 3, 1};
        for (int i = 0; i < BData.aryRoomGradeRate.Length; i++)
        {
            BData.aryRoomGradeRate[i] += Mathf.RoundToInt(GetRebirthStoreFactor(ValueKey.eRareRoomPro));
        }
    }
    #endregion

    #region Book
    #region Volatile
    public static void AddBook(BookKey eKey, int nPreRead = 0)
    {
        if (eKey == BookKey.eNone) return;

        if (!current.dictBook.ContainsKey(eKey))
        {
            PlayerBookData data = new PlayerBookData();
            data.eKey = eKey;
            data.nReadClearCnt = 0;
            data.nTotalReadCnt = nPreRead;

            current.dictBook.Add(eKey, data);

            if (pageDefence.obj != null)
            {
                pageDefence.obj.SetMessageBox(ItemType.eBook, BData.GetBook(eKey).strName, "get");
            }
        }

        BData.RefreshAbleBook();
    }

    public static int ReadBook(BookKey eKey, bool bFinish = false)
    {

        PlayerBookData data = null;
        if (current.dictBook.ContainsKey(eKey)) data = current.dictBook[eKey];
        if (data == null) return 0;

        BookData book = BData.GetBook(eKey);
        int count = BData.GetMaxBookReadCnt(eKey, data.nReadClearCnt);

        if (bFinish)
        {
            data.nTotalReadCnt = count;
        }
        else
        {
            if (CheckPlayerWorld(WorldKey.eFailReadBook) && GetWorldValue(WorldKey.eFailReadBook) > GetRandom(0f, 1f))
                return 1;

            data.nTotalReadCnt += (int)(1f * (1f + GetWorldValue(WorldKey.eDoubleReadBook)));

            if (data.nTotalReadCnt > count)
                data.nTotalReadCnt = count;
        }

        if (CheckRelic(RelicKey.eCompleteNextRead))
        {
            data.nTotalReadCnt = count;
            InActiveRelic(RelicKey.eCompleteNextRead);
        }

        if (CheckRelic(RelicKey.eReadAddMWLv))
        {
            current.dataMW.nNewExp += CalcNeedExpMonster(current.dataMW.nLevel, current.dataMW.byGrade);
            AutoLevelUpMonster(current.dataMW, false);
        }

        if (data.nTotalReadCnt >= count && !data.isAllRead)
        {
            data.nTotalReadCnt = BData.GetMaxBookReadCnt(eKey, data.nReadClearCnt, true);
            data.nReadClearCnt++;

            switch (eKey)
            {
            case BookKey.eSurvivalDiary1:
            case BookKey.eSurvivalDiary2:
            case BookKey.eSurvivalDiary3:
            case BookKey.eSurvivalDiary4:
            case BookKey.eSurvivalDiary5:
                AddMWStat(BuffKey.eHP, (int)book.fValue);
                break;
            case BookKey.eAtkIsBestDef1:
            case BookKey.eAtkIsBestDef2:
            case BookKey.eAtkIsBestDef3:
            case BookKey.eAtkIsBestDef4:
            case BookKey.eAtkIsBestDef5:
                AddMWStat(BuffKey.eAttack, (int)book.fValue);
                break;
            case BookKey.eDefIsBestAtk1:
            case BookKey.eDefIsBestAtk2:
            case BookKey.eDefIsBestAtk3:
            case BookKey.eDefIsBestAtk4:
            case BookKey.eDefIsBestAtk5:
                AddMWStat(BuffKey.eDefence, (int)book.fValue);
                break;
            case BookKey.eSoulSummoner:
            case BookKey.eUnknownCryptogram:
            case BookKey.eVolcanoSummonor:
            case BookKey.eLightningGlyph:
                CreateNewPlayerMonster(GetNewPlayerMonsterData((short)book.fValue), true);
                bDungeonSetToMonSet = true;
                break;
            }

            if (CheckRelic(RelicKey.eReadCompleteAddMonLv))
            {
                int nLevel = GetRelicValue01ToInt(RelicKey.eReadCompleteAddMonLv);
                long nExp = 0L;
                List<PlayerMonsterData> listMon = GetPlayerMonsterList();

                for (int i = 0; i < listMon.Count; i++)
                {
                    nExp = 0L;

                    for (int j = 0; j < nLevel; j++)
                    {
                        nExp += CalcNeedExpMonster(listMon[i].nLevel + j, listMon[i].byGrade);
                    }

                    listMon[i].nNewExp += nExp;
                    AutoLevelUpMonster(listMon[i], true);
                }
            }
        }

        current.dictBook[eKey] = data;
        RefreshLevelUpList();
        RefreshGlobalBonus();
        RefreshBookDesc();

        if (bFinish && pageDefence.obj != null)
        {
            UIMgr.SetMsg(BData.GetStrings("UI0373").Replace("[V1]", book.strName), true, false, string.Empty);
        }

        return 2;
    }

    public static void RefreshLevelUpList()
    {
        current.listLevelUp.Clear();

        current.listLevelUp.Add(LevelUpKey.eLVHP1);
        current.listLevelUp.Add(LevelUpKey.eLVATK1);
        current.listLevelUp.Add(LevelUpKey.eLVDEF1);
        current.listLevelUp.Add(LevelUpKey.eLVSKILL1);

        if (isBookRead(BookKey.eMWImperial1)) current.listLevelUp.Add(LevelUpKey.eLVATK2);
        if (isBookRead(BookKey.eMWImperial2)) current.listLevelUp.Add(LevelUpKey.eLVATK3);
        if (isBookRead(BookKey.eMWImperial3)) current.listLevelUp.Add(LevelUpKey.eLVATK4);

        if (isBookRead(BookKey.eDungeonDefence1)) current.listLevelUp.Add(LevelUpKey.eLVDEF2);
        if (isBookRead(BookKey.eDungeonDefence2)) current.listLevelUp.Add(LevelUpKey.eLVDEF3);
        if (isBookRead(BookKey.eDungeonDefence3)) current.listLevelUp.Add(LevelUpKey.eLVDEF4);

        if (isBookRead(BookKey.eSurvivalTraining1)) current.listLevelUp.Add(LevelUpKey.eLVHP2);
        if (isBookRead(BookKey.eSurvivalTraining2)) current.listLevelUp.Add(LevelUpKey.eLVHP3);
        if (isBookRead(BookKey.eSurvivalTraining3)) current.listLevelUp.Add(LevelUpKey.eLVHP4);
    }

    /// 책 읽음 현황을 가져옴
    public static PlayerBookData GetPlayerBook(BookKey eKey)
    {
        if (current.dictBook.ContainsKey(eKey))
        {
            return current.dictBook[eKey];
        }

        else
        {
            return new PlayerBookData()
            {
                eKey = eKey,
                nReadClearCnt = 0,
                nTotalReadCnt = 0
            };
        }
    }

    /// 책을 읽었는지, 몇 번 읽었는지?
    public static int GetBookReadCount(BookKey eKey)
    {
        if (!current.dictBook.ContainsKey(eKey)) return 0;

        return GetPlayerBook(eKey).nReadClearCnt;
    }

    public static bool isBookRead(BookKey eKey)
    {
        return (GetBookReadCount(eKey) > 0);
    }

    public static float GetBookReadValue(BookKey eKey)
    {
        return GetBookReadCount(eKey) * BData.GetBook(eKey).fValue;
    }

    /// 책의 볼륨
    public static string GetBookName(BookKey eKey, bool bDetail = false)
    {
        if (BData.GetBook(eKey).nVolume > 0)
        {
            return BData.GetBook(eKey).strName + "-" + BData.GetStrings("UI0372").Replace("[V1]", BData.GetBook(eKey).nVolume.ToString("N0"));
        }

        return BData.GetBook(eKey).strName;
    }

    public static string GetBookDesc(BookKey eKey)
    {
        if (dictBookDesc.Count == 0)
        {
            RefreshBookDesc();
        }

        return dictBookDesc[eKey];
    }

    public static void RefreshBookDesc()
    {
        dictBookDesc.Clear();

        List<BookData> list = new List<BookData>(BData.dictBook.Values);

        for (int i = 0; i < list.Count; i++)
        {
            BookData book = list[i];
            PlayerBookData data = GetPlayerBook(book.eKey);

            string str = book.strDesc;

            str = str.Replace("[V1]", book.fValue.ToString("N0"))
                .Replace("[V1P]", book.fValue.ToString("P0"));

            if (str.Contains("[V1UNIT_NAME]")) str = str.Replace("[V1UNIT_NAME]", BData.GetUnit((short)book.fValue).strName);

            List<BuffData> listBuff = new List<BuffData>(BData.dictBuff.Values);
            for (int x = 0; x < listBuff.Count; x++)
            {
                if (str.Contains(listBuff[x].strReplace)) str = str.Replace(listBuff[x].strReplace, "<color=orange>" + listBuff[x].strName + "</color>");
            }

            for (int x = 0; x < book.arrBuffKey.Length; x++)
            {
                str = str.Replace(BData.GetBuff(book.arrBuffKey[x]).strReplace, "<color=orange>" + BData.GetBuff(book.arrBuffKey[x]).strName + "</color>")
                    .Replace("[BV]", book.arrBuffVal[x].ToString("N0"));
            }

            dictBookDesc.Add(book.eKey, str);
        }
    }

    public static List<BookKey> listRandomBook
    {
        get
        {
            List<BookKey> list = new List<BookKey>();
            List<BookData> listRemain = new List<BookData>();

            listRemain.AddRange(BData.listAbleBook);

            if (listRemain.Count > 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    BookData data = listRemain[GetRandom(0, listRemain.Count)];
                    list.Add(data.eKey);
                    listRemain.Remove(data);

                    if (listRemain.Count == 0) break;
                }
            }

            return list;
        }
    }
    #endregion
    #endregion

    #region Deprecated
    public static void OnHackDetected()
    {
        ObscuredPrefs.SetBool("VIP", true);
    }
    #endregion

    #region Prisoner
    public static PlayerPrisonerData GetPlayerPrisoner(long uID)
    {
        if (!current.dictPrisoner.ContainsKey(uID)) return null;
        else return current.dictPrisoner[uID];
    }
    #endregion

    #region Torture
    public static int GetTortureTerm(TortureToolKey eKey, long uMonsterID)
    {
        PlayerMonsterData data = GetPlayerMonster(uMonsterID);
        return BData.GetTortureToolData(eKey).nDay - (data != null && data.listSkill.Contains(SkillKey.eTorturer) ? (int)BData.GetSkill(SkillKey.eTorturer).fValue01 : 0);
    }

    public static bool CreateNewPlayerTorture(PlayerTortureData data)
    {
        if (data.uPrisonerID <= 0 || data.uTortureMonsterID <= 0 || data.eTortureKey == TortureToolKey.eNone)
            return false;

        data.uID = AddLong(ValueKey.eTortureUID, 1);

        PlayerMonsterData pmdata = GetPlayerMonster(data.uTortureMonsterID);
        pmdata.uBattleArea = 0;
        pmdata.isTorture = true;

        PlayerPrisonerData ppdata = GetPlayerPrisoner(data.uPrisonerID);
        ppdata.isTorture = true;

        current.listUseTortureTool.Add(data.eTortureKey);

        current.dictTorture.Add(data.uID, data);
        return true;
    }

    public static List<PlayerMonsterData> GetPlayerMonsterList(bool exceTorture = true)
    {
        List<PlayerMonsterData> list = new List<PlayerMonsterData>();
        List<PlayerMonsterData> arrayList = new List<PlayerMonsterData>(current.dictMonster.Values);

        for (int i = 0; i < arrayList.Count; i++)
        {
            if (exceTorture && arrayList[i].isTorture)
                continue;

            list.Add(arrayList[i]);
        }

        return list;
    }

    public static List<long> GetPlayerMonsterListByUID(bool exceTorture = true)
    {
        List<long> list = new List<long>();
        List<PlayerMonsterData> arrayList = new List<PlayerMonsterData>(current.dictMonster.Values);

        for (int i = 0; i < arrayList.Count; i++)
        {
            if (exceTorture && arrayList[i].isTorture)
                continue;

            list.Add(arrayList[i].uID);
        }

        return list;
    }

    public static List<PlayerPrisonerData> GetPlayerPrisonerList(bool exceTorture = true)
    {
        List<PlayerPrisonerData> list = new List<PlayerPrisonerData>();
        List<PlayerPrisonerData> arrayList = new List<PlayerPrisonerData>(current.dictPrisoner.Values);

        for (int i = 0; i < arrayList.Count; i++)
        {
            if (exceTorture && arrayList[i].isTorture)
                continue;

            list.Add(arrayList[i]);
        }

        return list;
    }

    public static List<long> GetPlayerPrisonerListByUID(bool exceTorture = true)
    {
        List<long> list = new List<long>();
        List<PlayerPrisonerData> arrayList = new List<PlayerPrisonerData>(current.dictPrisoner.Values);

        for (int i = 0; i < arrayList.Count; i++)
        {
            if (exceTorture && arrayList[i].isTorture)
                continue;

            list.Add(arrayList[i].uID);
        }

        return list;
    }

    public static void EndTorture(PlayerTortureData data)
    {
        short nHeroId = GetPlayerPrisoner(data.uPrisonerID).sID;

        int nMental = BData.GetTortureEffect(nHeroId, data.eTortureKey);
        TortureToolKey eKey = data.eTortureKey;

        PlayerMonsterData mdata = GetPlayerMonster(data.uTortureMonsterID);
        mdata.isTorture = false;

        PlayerPrisonerData pdata = GetPlayerPrisoner(data.uPrisonerID);
        pdata.isTorture = false;
        pdata.nDmgMental += Mathf.RoundToInt(GetTortureDmgValue(eKey, nMental, mdata.listSkill.Contains(SkillKey.eSadism)) * (1f + GetTortureDmgBonus(eKey)));

        current.listUseTortureTool.Remove(eKey);
        current.dictTorture.Remove(data.uID);

        if (current.dictTortureEffect2.ContainsKey(nHeroId) && !current.dictTortureEffect2[nHeroId].Contains(eKey))
        {
            current.dictTortureEffect2[nHeroId].Add(eKey);
        }
        else if (!current.dictTortureEffect2.ContainsKey(nHeroId))
        {
            List<TortureToolKey> list = new List<TortureToolKey>();
            list.Add(eKey);
            current.dictTortureEffect2.Add(nHeroId, list);
        }
    }

    public static bool GetExperienceTorture(short sHeroID, TortureToolKey eKey)
    {
        SaveManager.CopyToDictTortureEffect2();
        if (current.dictTortureEffect2.ContainsKey(sHeroID) && current.dictTortureEffect2[sHeroID].Contains(eKey)) return true;
        return false;
    }
    #endregion
}
