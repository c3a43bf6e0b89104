// Stand-in for the Facebook wrapper's feed post: what a post to the player's wall shows.
using System;

namespace DalraTec.Facebook {
	public class FacebookPostData {
		internal readonly string m_name;
		internal readonly string m_caption;
		internal readonly string m_description;
		internal readonly Uri m_link;
		internal readonly Uri m_picture;

		public FacebookPostData(string name, string caption, string description, Uri link, Uri picture) {
			m_name = name;
			m_caption = caption;
			m_description = description;
			m_link = link;
			m_picture = picture;
		}
	}
}
