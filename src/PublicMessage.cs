/*
 * Fills a public message from server JSON on top of the base Message fields, adding a course id
 * and a release time and deriving the read flag.
 */
using UnityEngine;
using System;
using SimpleJSON;
using SQLite4Unity3d;

public class PublicMessage : Message{

	public const string SERVER_CLASS_NAME = "PublicMsg";

	public int courseId = -1;
	public DateTime releaseTime = DateTime.Today;

	public PublicMessage() {
		
	}

	public static PublicMessage NewFromJSON(JSONNode data) {
		PublicMessage msg = new PublicMessage();
		msg.RestoreFromJSON (data);
		return msg;
	}

	protected override void RestoreFromJSON (JSONNode data) {
		base.RestoreFromJSON (data);
		this.courseId = Convert.ToInt32((string) data["course_id"]);
		this.releaseTime = DateTime.Parse((string) data["release_time"]);
		// load from remote , reset the had been read flag
		this.isRead = DateTime.Compare(this.releaseTime, MessageCenter.Instance.LastCheckTimestampLocal()) < 0;
	}





}
