/*
 * Checks two ways settings are read. ReadSetting gives the stored value, or the default when the
 * key is absent or its text does not parse. Loading a BrirelixConfiguration section sets static
 * properties that the tests then read, including the values for keys the section leaves out.
 */
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using Brirelix.Common;
using Brirelix.SystemFramework;
using Xunit;

namespace Brirelix.Tests
{
	public class ConfigurationTests
	{
		/// <summary>
		/// Wraps the add elements in a BrirelixConfiguration root and passes that element to Create
		/// with null for the other two arguments, so no config file is needed.
		/// </summary>
		private static void Load(string adds)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<BrirelixConfiguration>" + adds + "</BrirelixConfiguration>");
			new BrirelixConfiguration().Create(null, null, doc.DocumentElement);
		}

		[Fact]
		public void ReadSettingGivesTheValueElseTheDefault()
		{
			NameValueCollection settings = new NameValueCollection();
			settings["flag"] = "true";
			settings["count"] = "7";
			settings["name"] = "fax";
			settings["bad"] = "seven";

			Assert.True(ApplicationConfiguration.ReadSetting(settings, "flag", false));
			Assert.Equal(7, ApplicationConfiguration.ReadSetting(settings, "count", 3));
			Assert.Equal("fax", ApplicationConfiguration.ReadSetting(settings, "name", "x"));

			Assert.True(ApplicationConfiguration.ReadSetting(settings, "absent", true));
			Assert.Equal(3, ApplicationConfiguration.ReadSetting(settings, "absent", 3));
			Assert.Equal("x", ApplicationConfiguration.ReadSetting(settings, "absent", "x"));

			// "seven" is present but is neither a bool nor an int, so both overloads fall back to
			// the default.
			Assert.True(ApplicationConfiguration.ReadSetting(settings, "bad", true));
			Assert.Equal(3, ApplicationConfiguration.ReadSetting(settings, "bad", 3));
		}

		[Fact]
		public void SectionValuesAndDefaults()
		{
			// "soon" does not parse as a number of minutes, and the assert below expects 15 in its
			// place.
			Load("<add key='Brirelix.Web.ItemsPerPage' value='5' /><add key='Brirelix.Web.EnablePageCache' value='false' />" +
				"<add key='Brirelix.Web.MSXServer' value='demo' /><add key='Brirelix.Web.APICacheExpiryInMins' value='soon' />");
			Assert.Equal(5, BrirelixConfiguration.ItemsPerPage);
			Assert.False(BrirelixConfiguration.EnablePageCache);
			Assert.Equal("demo", BrirelixConfiguration.ExchServer);
			Assert.Equal(15, BrirelixConfiguration.APICacheExpiresInMins);
			Assert.Equal("en-us", BrirelixConfiguration.DefaultLangString);
			Assert.Equal("image/tiff", BrirelixConfiguration.FaxMIMEType);
			Assert.True(BrirelixConfiguration.ViewInNewWindow);
			Assert.Equal(string.Empty, BrirelixConfiguration.BrirelixServer);
		}

		[Fact]
		public void DirectoriesComeFromTheRootUnlessGivenOneByOne()
		{
			// BrirelixUsers is given on its own and overrides the root, while Server, System and
			// Request are /srv/fax combined with those names.
			Load("<add key='Brirelix.Web.Brirelix' value='/srv/fax' /><add key='Brirelix.Web.BrirelixUsers' value='/home/faxusers' />");
			Assert.Equal(Path.Combine("/srv/fax", "Server"), BrirelixConfiguration.BrirelixServer);
			Assert.Equal(Path.Combine("/srv/fax", "System"), BrirelixConfiguration.BrirelixSystem);
			Assert.Equal("/home/faxusers", BrirelixConfiguration.BrirelixUsers);
			Assert.Equal(Path.Combine("/srv/fax", "Request"), BrirelixConfiguration.BrirelixRequest);
		}
	}
}
