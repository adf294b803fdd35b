/*
 * Fills one class row's name and leader labels from a group, and shows a localized failure tip if
 * that throws.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClassItem : MonoBehaviour
{
	public Text txtClassname;
	public Text txtTeacherName;
	public Text txtSAeatNumber;

	public void SetClassGroup(Group grp)
	{
		try
		{
			txtClassname.text = grp.name;
			txtTeacherName.text = grp.leadersName;
		}
		catch (System.Exception err)
		{
			Singleton<ModalFactory>.Instance.ShowTip(I2.Loc.ScriptLocalization.Get("Request/Failed"), null);
		}
	}
}
