/*
 * Fills one selectable event choice row. InitDist checks the choice's conditions, builds the
 * description from its command strings and greys out the button when a condition fails. OnSelect
 * and ShowRewardDetail later pass the stored commands and sub keys to pageDefence.obj, so InitDist
 * must run before either.
 */
using UnityEngine;
using UnityEngine.UI;
public class EventDistItem : MonoBehaviour
{
	public GameObject 	goItem;
	public Text			textName;
	public Text			txtDesc;
	public Button		btnDist;
	public GameObject goRewardDetail;
		
	private string[]		aryCmd;
	private CALMENO.EventKey[]	eSubKey;

	public void InitDist( string _strDesc, string[] _aryCmd, CALMENO.EventKey[] _eSubKey, CALMENO.EventTerms[] arrTerms, string[] arrTermsVal )
	{
		aryCmd = _aryCmd;
		eSubKey = _eSubKey;
		string strOutPutMsg = string.Empty;

		// Starts true and becomes false once any non-eNone term fails; a later pass never restores
		// it.
		bool bTerms = true;
		if(arrTerms != null)
		{
			for(int i=0; i<arrTerms.Length; ++i)
			{
				if(arrTerms[i] == CALMENO.EventTerms.eNone)
				{
					continue;
				}
				// arrTermsVal is indexed in step with arrTerms, so it must be at least as long.
				bool bCheck = GC.CheckEventTerms( arrTerms[i], arrTermsVal[i] );
				if(bCheck == false)
				{
					bTerms = bCheck;
				}
			}
		}
		bool bRewardInfo = false;
		if(aryCmd != null)
		{
			for(int i=0; i<aryCmd.Length; ++i)
			{
				// Each command is a name, optionally followed by a comma and a value; the name
				// must parse as an EventCmd or Enum.Parse throws.
				string[] strCmd = aryCmd[i].Split(',');
				CALMENO.EventCmd eCmd = (CALMENO.EventCmd)System.Enum.Parse(typeof(CALMENO.EventCmd), strCmd[0] );
				
				if(eCmd.Equals(CALMENO.EventCmd.eNone))
				{
					continue;
				}

				// An eRandom in the last position adds no text.
				if(eCmd == CALMENO.EventCmd.eRandom && (i == (aryCmd.Length-1)))
				{
					continue;
				}

				strOutPutMsg += GC.ConvertEventMsgAndColor( eCmd, (strCmd.Length)>=2?strCmd[1]:string.Empty, bTerms );
				
				if(i<(aryCmd.Length-1) )
				{
					strOutPutMsg += ", ";
				}
				// Commands that grant a specific book, equipment, monster, relic or room, or a
				// shrine, show the reward detail object.
				if(	eCmd == CALMENO.EventCmd.eGainSpecificBook || 
					eCmd == CALMENO.EventCmd.eGainSpecificEquip ||
					eCmd == CALMENO.EventCmd.eGainSpecificMonster ||
					eCmd == CALMENO.EventCmd.eGainSpecificRelic ||
					eCmd == CALMENO.EventCmd.eGainSpecificRoom ||
					eCmd == CALMENO.EventCmd.eShrine )
				{
					bRewardInfo = true;
				}
			}
		}
		goRewardDetail.SetActive(bRewardInfo);
		btnDist.interactable = bTerms;
		// With no command text, the localized leave command is shown instead.
		txtDesc.text = (strOutPutMsg.Length>0)? strOutPutMsg :  BData.GetStrings("COMMAND_"+CALMENO.EventCmd.eLeave);
		// A non-empty description is looked up as a command string; _strDesc must not be null.
		textName.text = (_strDesc.Length>0)? "▶ "+BData.GetStrings("COMMAND_"+_strDesc):string.Empty;
			
		txtDesc.color = bTerms?Color.white:Color.gray;
		textName.color = bTerms?Color.white:Color.gray;
		btnDist.enabled = true;
		goItem.SetActive(true);
	}
	
	public void OnSelect()
	{
		UIMgr.PlaySoundOneShot("Sword confirm");
		pageDefence.obj.OnSelectEventDist(eSubKey, aryCmd );
	}

	public void ShowRewardDetail()
	{
		pageDefence.obj.InitEventRewardDetail(aryCmd);
	}
}
