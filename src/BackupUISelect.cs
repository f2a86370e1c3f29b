/*
 * Whenever the EventSystem has no active selection, reselects this object's Button so keyboard or
 * controller navigation keeps a focus; OnSelect(null) applies its selected visual state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//Attach to MenuBackup root baby default selected object
public class BackupUISelect : MonoBehaviour 
{
	void Update()
	{
		if(EventSystem.current.currentSelectedGameObject == null ||
		   !EventSystem.current.currentSelectedGameObject.activeSelf ||
		   !EventSystem.current.currentSelectedGameObject.activeInHierarchy)
		   {
		   	Button backupButt = GetComponent<Button>();
		   	if(backupButt != null)
		   	{
		   		backupButt.Select();
		   		backupButt.OnSelect(null);
		   	}
		   }
	}
}
