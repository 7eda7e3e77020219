/*
 * Read by BData keyed by eRoomKey. Rows with bEvent, and RoomKey.eNone, never enter the unlock
 * lists, and a non-empty listRecipe sends a room to the recipe list. eShrine and eWildStart types
 * are kept out of grade draws, which match on byGrade. The buff key, value and grow arrays start
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A row of the rooms table. imgRoom is set at load from strImg.
    /// </summary>
    public class RoomData
    {
        public RoomKey eRoomKey;
        public string strName;
        public string strDesc;
        public RoomType eRoomType;
        public byte byGrade;
        public bool bEvent;
        public bool bLock;
        public bool bInherit;
        public bool bAlter;
        public bool bPrison;
        public bool bTrap;
        public bool bPoisonTrap;
        public bool bSlowTrap;
        public int nMinDifficult;
        public int nExp;
        public float fExpPow;
        public int nBatchMonster;
        public float fDamage;
        public float fDamageGrow;
        public float fDamageBonus;
        public float fValue01;
        public float fValue02;
        public float fGrow01;
        public float fGrow02;
        public BuffKey[] arrBuffKey = new BuffKey[0];
        public int[] arrBuffValue = new int[0];
        public int[] arrBuffGrow = new int[0];
        public List<RoomKey> listRecipe = new List<RoomKey>();
        public string strImg;
        public Sprite imgRoom;
    }
}
