/*
 * Models a textbook catalog as Unity components: Publisher holds subjects, Subject holds book
 * volumes, BookVolume holds sections, and a Section may hold child sections. Leaf sections carry a
 * check-mark image whose active state is the selection, while parent sections report unchecked.
 * Each section keeps references to its publisher, subject and volume so it can build a display
 * path.
 */
using UnityEngine;
using SQLite4Unity3d;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;


public class BookVolume: MonoBehaviour{
	public int id { set; get; }
	public int subject_id { set; get; }
	public int year { set; get; }
	public int grade { set; get; }
	public int semester { set; get; }
	public int number { set; get; }
	public int class_term { set; get; }
	public int book_type_id { set; get; }
	public string name{set;get;}

	public List<Section> sections = new List<Section> ();
}

public class Publisher: MonoBehaviour{
	public int id { set; get; }

	public string name{set;get;}

	public List<Subject> subjects = new List<Subject>();


}

public class Section: MonoBehaviour {
	public int id { set; get; }
	public int book_volume_id { set; get; }
	public int section_id { set; get; }
	public int number { set; get; }
	public string name { set; get;}
	public bool is_choosed { set; get;}

	/// <summary>
	/// Child sections; a section with any child is treated as a branch and never reports checked.
	/// </summary>
	public List<Section> sections = new List<Section>();

	public Publisher publisher { set;get;}
	public Subject subject { set; get; }
	public BookVolume bookVolume { set; get; }
	public UnityEngine.UI.Image imageChecked;

	public bool HasChildren() {
		return this.sections.Count > 0;
	}
	/// <summary>
	/// Flips the state that GetChecked reports; imageChecked must be assigned here.
	/// </summary>
	public bool ToggleCheck() {
		bool isChecked = !this.GetChecked();
		this.imageChecked.gameObject.SetActive (isChecked);
		return isChecked;
	}
	public bool GetChecked() {
		if (!this.HasChildren ()) {
			if (this.imageChecked == null) {
				return false;
			} else {
				// activeInHierarchy is also false when a parent object is inactive, so a section
				// in a hidden list reads as unchecked.
				return this.imageChecked.gameObject.activeInHierarchy;
			}
		} else {
			return false; //we only judge end point(with_no_children)
		}
	}
	public void SetChecked(bool isChecked) {
		if (!this.HasChildren()) {
			this.imageChecked.gameObject.SetActive (isChecked);
		}
	}

	/// <summary>
	/// Copies the references to direct children only; grandchildren are left as they are.
	/// </summary>
	public void UpdateSubSectionParent(Publisher publisher, Subject subject, BookVolume bv) {
		if (this.sections.Count == 0) {
			return;
		}

		foreach (Section section in this.sections) {
			section.publisher = publisher;
			section.subject = subject;
			section.bookVolume = bv;
		}
	}

	/// <summary>
	/// Example: publisher P, subject Math and volume V1 give P/Math/V1; all three references must
	/// be set.
	/// </summary>
	public string GetPublisherPath() {
		return this.publisher.name + "/" + this.subject.name + "/" + this.bookVolume.name;
	}
}

public class Subject: MonoBehaviour {
	public int id { set; get; }
	public int publisher_id { set; get; }
	public string name { set; get; }

	public List<BookVolume> bookVolumes = new List<BookVolume>();
}
