using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스텍상태관리<br/>
/// - Open되어있는 페이지 확인, 스택 상태관리 처리
/// </summary>
public class StateManager : MonoBehaviour
{
    public bool isInit = false;

    /// <summary> 스택상태 저장 리스트 </summary>
    private List<object> listStates;

    /// <summary> 상태리스트 내 현재 위치 인덱스 </summary>
    private int nIdx = -1;

    /// <summary> GoUI키처리시 backState에 의해 변경되었던 nIdx 저장용 </summary>
    private int nBackupPoint = -1;

    /// <summary> 상태리스트 inIdx 제어 </summary>
    private int nPoint
    {
        get { return nIdx; }
        set
        {
            // Clamps into the list. With an empty list, every value becomes -1, so the state
            // getters return null.
            if (value >= listStates.Count)
            {
                nIdx = listStates.Count - 1;
            }
            else if (value < 0)
            {
                nIdx = 0;
            }
            else
            {
                nIdx = value;
            }
        }
    }

    /// <summary>
    /// nIdx값을 뒤로 한칸 옮겨(--) 해당 위치의 상태 반환<br/>
    /// (*핵심) goUIKey 명령어나 ESC의 BackUI 호출시 화면 갱신에 사용
    /// </summary>
    public object backState
    {
        get
        {
            // -1 only when the list is empty.
            if (nPoint == -1)
            {
                return null;
            }
            // Remembers where Back started, so the next forward step returns there.
            nBackupPoint = nPoint;
            nPoint--;
            // At the first entry, Back stays on it, since the index clamps at 0.
            return listStates[nPoint];
        }
    }

    public object nextState
    {
        get
        {
            if (nPoint == -1)
            {
                return null;
            }
            // After a Back, forward jumps to the saved spot instead of just one step ahead.
            if (nBackupPoint == -1)
            {
                nPoint++;
            }
            else
            {
                nPoint = nBackupPoint;
            }
            nBackupPoint = -1;
            return listStates[nPoint];
        }
    }

    public object nowState
    {
        get
        {
            if (nPoint == -1)
            {
                return null;
            }
            return listStates[nPoint];
        }
    }

    /// <summary>
    /// 상태 리스트 등록
    /// </summary>
    public void Init<T>(List<T> list)
    {
        listStates = new List<object>();

        for (int i = 0; i < list.Count; i++)
        {
            listStates.Add(list[i]);
        }

        // History starts at the first entry, or at -1 when the list is empty.
        nPoint = 0;
        nBackupPoint = -1;
        isInit = true;
    }

    /// <summary>
    /// 리스트의 현재 위치인지 체크
    /// </summary>
    public bool IsLast(object obj)
    {
        if (nowState == null)
        {
            return false;
        }
        if (listStates.Count == 0)
        {
            return false;
        }
        // Compares by reference against the last entry of the list, not against the current
        // position.
        if (listStates[listStates.Count - 1] == obj)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 현재 위치확정변경
    /// </summary>
    public void SetState(object obj)
    {
        if (listStates != null && listStates.Count > 0)
        {
            nBackupPoint = nPoint;
            // An object not in the list gives IndexOf -1, which clamps to the first entry.
            nPoint = listStates.IndexOf(obj);
        }
    }

    /// <summary> 스택 삭제 </summary>
    public void RemoveState(object obj)
    {
        if (listStates.Contains(obj))
        {
            listStates.Remove(obj);
            if (nIdx >= listStates.Count)
            {
                nPoint = nIdx;
            }
        }
    }

    /// <summary> 스택 추가(뒤에) </summary>
    public void AddState(object obj)
    {
        // This overload skips duplicates; the one below it does not.
        if (!listStates.Contains(obj))
        {
            listStates.Add(obj);
        }
    }

    /// <summary> 스택 추가(objStan의 위치의 다음에) </summary>
    public void AddState(object obj, object objStan)
    {
        // If objStan is not in the list, IndexOf gives -1 and obj is inserted at the front.
        int nIdx = listStates.IndexOf(objStan);
        listStates.Insert(nIdx + 1, obj);
        if (nIdx < nPoint)
        {
            nPoint = nPoint + 1;
        }
    }

    /// <summary>
    /// 스텍이 저장되어 있는지 체크
    /// </summary>
    public bool isContains(object obj)
    {
        return listStates.Contains(obj);
    }
}
