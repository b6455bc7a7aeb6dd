/*
 * Keeps the attachment list for one session and one visit in the ASP.NET cache, with a sliding
 * expiry equal to the session timeout. When the cache drops the entry, the removal callback clears
 * the list. The collection hooks turn each clear, removal or replacement into AttachedFile.Delete,
 * which removes the uploaded temporary copies.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.Caching;
using Brirelix.Common;
using Brirelix.SystemFramework;

namespace Brirelix
{
	public class AttachedFiles : System.Collections.CollectionBase
	{
		public int Add(AttachedFile attFile)
		{
			return List.Add(attFile);
		}

		public AttachedFile this[int i]
		{
			get
			{
				return (AttachedFile) List[i];
			}
		}
	
		public static AttachedFiles GetFromCache(Page page)
		{
			Cache cache = page.Cache;

			AttachedFiles af = (AttachedFiles) cache.Get(Key(page));
			if (af != null)
			{
				return af;
			}

			af = new AttachedFiles();

			// With a sliding expiration, each lookup renews the entry, so it lasts until a whole
			// session timeout passes without one.
			cache.Insert(Key(page), 
				af, 
				null, 
				System.Web.Caching.Cache.NoAbsoluteExpiration, 
				TimeSpan.FromMinutes(page.Session.Timeout), 
				CacheItemPriority.Normal, 
				new CacheItemRemovedCallback(DeleteFiles));
			return af;
		}

		protected static string Key(Page page)
		{
			// The visit number is part of the key, so raising it before a lookup gives a new,
			// empty list.
			return "ZfAttachedFiles_" + page.Session.SessionID + "_" + SendFax.GetVisitNumber(page).ToString();
		}

		protected static void DeleteFiles(
			string key,
			object val,
			CacheItemRemovedReason reason)
		{
			AttachedFiles af;

			try
			{
				af = (AttachedFiles) val;
			}
			catch (InvalidCastException ex)
			{
				ApplicationLog.WriteError(ApplicationLog.FormatException
					(ex, "Invalid object removed from cahe!"));
				return;
			}

			af.Clear();
		}
	
		/// <summary>
		/// CollectionBase calls OnClear before it empties the list, so every item can still be
		/// reached here and deleted.
		/// </summary>
		protected override void OnClear()
		{
			for(int i = 0; i < Count; ++i)
			{
				OnRemoveComplete(i, List[i]);
			}
		}

		protected override void OnInsert(
			int index,
			object val)
		{
		}

		protected override void OnInsertComplete(
			int index,
			object val)
		{
		}

		protected override void OnRemoveComplete(
			int index,
			object val)
		{
			((AttachedFile) val).Delete();
		}

		protected override void OnSetComplete(
			int index,
			object valOld,
			object valNew)
		{
			// When an item is replaced, the old file is deleted just as if it had been removed.
			if(valOld != null)
				OnRemoveComplete(index, valOld);
		}
	}
}
