/*
 * Wraps one file attached to an outgoing fax. A local path is used where it is, while an uploaded
 * file is first saved to a temporary copy. Delete removes only that temporary copy.
 */
using System;
using System.IO;
using System.Web;
using Brirelix.SystemFramework;

namespace Brirelix
{
	public class AttachedFile
	{
		public AttachedFile(string strLocalFile)
		{
			fIsLocalFile_ = true;
			strPath_ = strLocalFile;
			strDisplayName_ = System.IO.Path.GetFileName(strLocalFile);
		}

		public AttachedFile(HttpPostedFile pf)
		{
			fIsLocalFile_ = false;

			// GetTempFileName creates an empty file to reserve a unique name. The copy takes that
			// name with the upload's extension, so tmp1A.tmp becomes tmp1A.pdf for scan.pdf, and
			// the placeholder is then deleted.
			string strTempName = System.IO.Path.GetTempFileName();
			strPath_ = System.IO.Path.ChangeExtension(strTempName, System.IO.Path.GetExtension(pf.FileName));
			pf.SaveAs(strPath_);
			File.Delete(strTempName);

			strDisplayName_ = System.IO.Path.GetFileName(pf.FileName);
		}

		public string DisplayName
		{
			get
			{
				return strDisplayName_;
			}
		}

		public string Path
		{
			get
			{
				return strPath_;
			}
		}

		public void Delete()
		{
			// Local files are never deleted here. A failed delete of a temporary copy only writes
			// a warning to the log.
			if(fIsLocalFile_ == false)
			{
				try
				{
					File.Delete(strPath_);
				}
				catch(Exception ex)
				{
					ApplicationLog.WriteWarning(ex.Message);
				}
			}
		}

		protected string strPath_;
		protected string strDisplayName_;
		protected bool fIsLocalFile_;
	}
}
