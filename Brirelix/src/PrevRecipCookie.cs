/*
 * Keeps a most-recent-first list of up to ten fax recipients in a persistent browser cookie. The
 * constructor loads the cookie, Add puts an address at the front and drops duplicates and
 * overflow, and Save writes the list back.
 */
namespace Brirelix 
{
	using System;
	using System.Collections;
	using System.Web;

	/// <summary>
	/// Summary description for PrevRecipCookie.
	/// </summary>
	public class PrevRecipCookie
	{
		private const string COOKIE_NAME = "ZfPrevRecip";
		private const int NUM_PREV_RECIP = 10;

		private System.Web.UI.Page page_;

		private ArrayList alPrevRecip = new ArrayList(NUM_PREV_RECIP);

		public PrevRecipCookie(System.Web.UI.Page page)
		{
			this.page_ = page;

			HttpCookie cookie = page_.Request.Cookies[COOKIE_NAME];
			
			if(cookie != null)
			{
				// Reads keys 9 down to 0; since Add inserts at the front, the entry saved under
				// key 0 ends up first again.
				for(int i = NUM_PREV_RECIP - 1; i >= 0; i--)
				{
					string strEntry = cookie[i.ToString()];
					if(strEntry != null)
						this.Add(new AddressItem(strEntry));
				}
			}
		}

		public void Add(string strRecip)
		{
			if(strRecip == null) return;
			this.Add(new AddressItem(strRecip));
		}

		public void Add(AddressItem aiNew)
		{
			//Maintain a limit size to the cookie.  New address replaces the oldest.
			ArrayList alTemp = new ArrayList(NUM_PREV_RECIP);
			alTemp.Add(aiNew);

			// Earlier entries follow the new one in order; equal ones are skipped, so re-adding an
			// address moves it to the front.
			for(int i = 0; i < this.alPrevRecip.Count && alTemp.Count < NUM_PREV_RECIP; i++)
			{
				AddressItem test = (AddressItem)this.alPrevRecip[i];
				bool fFound = false;
				foreach(AddressItem ai in alTemp)
				{
					if(ai.Equals(test))
					{
						fFound = true;
						break;
					}
				}
				if(!fFound)
				{
					alTemp.Add(test);
				}
			}
			this.alPrevRecip = alTemp;
		}

		public AddressItem[] GetAll()
		{
			return (AddressItem[])this.alPrevRecip.ToArray(typeof(AddressItem));
		}

		public void Save()
		{
			HttpCookie cookie = new HttpCookie(COOKIE_NAME);
			cookie.Expires = DateTime.MaxValue;
			for(int i = 0; i < this.alPrevRecip.Count; i++)
			{
				cookie[i.ToString()] = this.alPrevRecip[i].ToString();
			}
			page_.Response.Cookies.Set(cookie);
		}
	}
}
