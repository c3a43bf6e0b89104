// Stand-in for the Facebook wrapper's user: the player or a friend, with the picture loaded from
// Facebook and the last time played (from the friends' cloud data).
using System;
using System.Collections.Generic;
using UnityEngine;

public class GCFacebookFriend {
	internal GCFacebookFriend(string id, string full_name) {
		Id = id;
		FullName = full_name;
	}

	public string Id { get; private set; }
	public string FullName { get; private set; }
	/// <summary>The user's other ids (other apps of the same business); none known here.</summary>
	public List<string> SecondaryIds { get; } = new List<string>();
	/// <summary>No image: missing art is a blank placeholder.</summary>
	public Texture2D Picture { get; internal set; }
	public bool PictureLoaded { get; internal set; }
	public DateTime LastPlayedTime { get; internal set; }
}
