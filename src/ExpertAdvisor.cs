/*
 * Models a trading expert advisor (buy and sell scripts, a message template, a licence and a
 * public flag) and stores it as XML through a remote Service under the key "Expert Advisor: " plus
 * its name. ExpertAdvisorIO.LoadExpertAdvisors lists names from the private and public listings
 * and builds stub advisors holding little more than a name; LoadExpertAdvisor then fetches and
 * deserialises the full record for one stub, SaveExpertAdvisor writes it and DeleteExpertAdvisor
 * overwrites it with an empty string. All calls pass frmMain's client ID, password and licence
 * key, and service failures in save, load and delete are rethrown as ExpertAdvisorIOException
 * carrying the original message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using GALNOTIA;

using MessageBox = System.Windows.Forms.MessageBox;

using System.ServiceModel;
using System.Windows;
using System.Windows.Forms;

using System.ServiceModel.Configuration;
using System.ServiceModel.Channels;

using GALNOTIA.modulusfe.platform;
using Newtonsoft.Json;
using System.Timers;
using System.Runtime.CompilerServices;
using Microsoft.Office.Interop.Excel;
using Nevron.GraphicsCore;


namespace GALNOTIA {
  [Serializable()]
	public class ExpertAdvisor
	{
	private string _name;
	private string _description;

	public enum BuyOrSell
	{
	    Buy,
	    Sell
	}
		/// <summary>
		/// XmlSerializer needs this public parameterless constructor to rebuild stored advisors.
		/// </summary>
		public ExpertAdvisor()
		{
		}

		/// <summary>
		/// Assigns through the property setters, so the Name and Description length limits apply
		/// here as well.
		/// </summary>
		public ExpertAdvisor(string name, string description, string buyScript, string sellScript, string message, string license, bool isPublic)
		{
			this.Name = name;
			this.Description = description;
			this.BuyScript = buyScript;
			this.SellScript = sellScript;
			this.Message = message;
			this.License = license;
			this.IsPublic = isPublic;
		}

	    public String Name
	    {
	        get { return _name; }
	        set {
	            // 200 characters are accepted and 201 throw, leaving the previous name in place.
	            if(value.Length > 200)
	            {
	                throw new ExpertAdvisorFormatException("Maximum name length is 200 characters");
	            }
	            _name = value;
	        }
	    }




	    public String Description
	    {
	        get { return _description; }
	        set {
	            if (value.Length > 1000)
	                throw new ExpertAdvisorFormatException("Maximum description length is 1000 characters");
	            _description = value;
	        }
	    }


	    public String BuyScript { get; set; }

	    public String SellScript { get; set; }

	    public String Message { get; set; }

	    public String License { get; set; }

	    public bool IsPublic { get; set; }

	    /// <summary>
	    /// Set to true only by LoadExpertAdvisor after deserialising; stubs from the listing leave
	    /// it false.
	    /// </summary>
	    public bool Loaded { get; set; }


	    /// <summary>
	    /// Prefixes the message with the side, then repeatedly replaces the leftmost [..] group
	    /// with its inner text; with a '|' inside, Buy keeps the left part and Sell the right, so
	    /// Message "Go [long|short] now" with Sell gives "Sell : Go short now".
	    /// </summary>
	    public String ParseMessage(ExpertAdvisor.BuyOrSell buySell)
	    {
	        String msg = buySell + " : " + Message;

	        while(true)
	        {
	            int startPos = msg.IndexOf("[");
                if (startPos < 0)
	                break;

	            int endPos = msg.IndexOf("]", startPos);
	            // An unclosed '[' ends the loop, so it and everything after it stay as written.
	            if (endPos < 0)
	                break;

	            String tmp = msg.Substring(startPos + 1, endPos - startPos - 1);

	            int idx = tmp.IndexOf("|");
	            // idx > 0 means a leading bar is not a split point: "[|x]" becomes "|x" for both
	            // sides, while "[x]" just loses its brackets.
	            if(idx > 0)
	            {
	                if(buySell == BuyOrSell.Buy)
	                {
	                    tmp = tmp.Substring(0, idx);
	                }
	                else if(buySell == BuyOrSell.Sell)
	                {
	                    tmp = tmp.Substring(idx + 1);
	                }
	            }

	            msg = msg.Substring(0, startPos) + tmp + msg.Substring(endPos + 1);

	        }


	        return msg;
	    }
	}

    class ExpertAdvisorFormatException : Exception
    {
        public ExpertAdvisorFormatException(String message) : base(message)
        {
        }

    }


    class ExpertAdvisorIOException : Exception
    {
        public ExpertAdvisorIOException(String message)
            : base(message)
        {
        }
    }

     class ExpertAdvisorIO
    {

        /// <summary>
        /// One Service instance per ExpertAdvisorIO, used by all four methods.
        /// </summary>
        private readonly Service svc = new Service();
		public Dictionary<string, ExpertAdvisor> LoadExpertAdvisors()
		{
		    Dictionary<string, ExpertAdvisor> eaList = new Dictionary<string, ExpertAdvisor>();

            ExpertAdvisor ea;

            //
            // Load private expert advisors
            //

            int passes = 2;	// two passes, one for private and one for public EAs
            string[] privateList = null;
			try
			{
				Object[] objects = svc.ListUserData(frmMain.ClientID, frmMain.ClientPassword, frmMain.LicenseKey);
				if (objects != null)
				{
				    // Listing entries are turned into strings so they can be matched by prefix
				    // below.
				    privateList = new string[objects.Length];
				    for (int i = 0; i < objects.Length; i++)
				    {
				        privateList[i] = objects[i].ToString();
				    }
				}
			}
			catch (System.Exception)
			{
			    passes--;
            }


	        string[] publicList = null;
			try
			{
			    //publicList list of public ExpertAdvisors
				Object[] objects = svc.ListPublicData("Expert Advisor:");
				if (objects != null)
				{
				    publicList = new string[objects.Length];
                    for (int i = 0; i < objects.Length; i++)
                    {
                        publicList[i] = objects[i].ToString();
                    }
                }
			}
			catch (System.Exception)
			{
			    passes--;
           }

		if (passes == 0)
		{
			return eaList;
		}

		if (privateList != null)
		{
			ea = new ExpertAdvisor();
			for (int i = 0; i <= privateList.Length - 1; i++)
			{
				// Only entries with the exact prefix including the trailing space count; Replace
				// strips it, so "Expert Advisor: Trend" yields the name "Trend".
				if (privateList[i].StartsWith("Expert Advisor: "))
				{
					ea = new ExpertAdvisor();
					String eaName = privateList[i].Replace("Expert Advisor: ", "");

					ea.Name = eaName;
					if (ea != null)
					{
					    eaList[ea.Name] = ea;
					}
					
				}
			}
		}

		// Public entries run after private ones, so a public advisor with the same name overwrites
		// the private stub in eaList.
		if (publicList != null)
		{
			for (int i = 0; i <= publicList.Length - 1; i++)
			{
				if (publicList[i].StartsWith("Expert Advisor: "))
				{
					ea = new ExpertAdvisor();
					String eaName = publicList[i].Replace("Expert Advisor: ", "");

					ea.Name = eaName;
					// Marks the stub as public so later load, save and delete calls use the
					// "Public" licence key.
					ea.License = "Public";
					ea.IsPublic = true;

					if (ea != null)
					{
					    eaList[ea.Name] = ea;
					}
				}
			}
		}
		return eaList;
		}


		public void SaveExpertAdvisor(ExpertAdvisor ea)
		{
			// A null advisor is ignored rather than reported.
			if (ea == null)
			{
				return;
			}

			//Save the expert advisoe with xml serialization
			XmlSerializer ser = new XmlSerializer(typeof(ExpertAdvisor));
			StringWriter writer = new StringWriter();
			// Serialisation happens before the try block, so its errors are not wrapped in
			// ExpertAdvisorIOException.
			ser.Serialize(writer, ea);
			string xml = writer.ToString();

			try
			{
				// Public advisors are stored under the "Public" licence and private ones under the
				// user's key; LoadExpertAdvisor and DeleteExpertAdvisor pick the key the same way,
				// so they address the same entry.
				string license = ea.IsPublic ? "Public" : frmMain.LicenseKey;
				svc.SetUserData(frmMain.ClientID, frmMain.ClientPassword, license, "Expert Advisor: " + ea.Name, xml);
			}
			catch (Exception exc)
			{
				throw new ExpertAdvisorIOException(exc.Message);
			}

		}

		/// <summary>
		/// Reads the whole advisor (scripts, message, licence) stored under a listed advisor's name;
		/// null when the service holds nothing under it.
		/// </summary>
		public ExpertAdvisor LoadExpertAdvisor(ExpertAdvisor ea)
		{
			string xml;
			try
			{
				string license = ea.IsPublic ? "Public" : frmMain.LicenseKey;
				xml = svc.GetUserData(frmMain.ClientID, frmMain.ClientPassword, license, "Expert Advisor: " + ea.Name);
			}
			catch (Exception exc)
			{
				throw new ExpertAdvisorIOException(exc.Message);
			}
			// Delete stores an empty string, so a deleted advisor loads as null here.
			if (String.IsNullOrEmpty(xml)) return null;

			XmlSerializer ser = new XmlSerializer(typeof(ExpertAdvisor));
			ExpertAdvisor loaded = (ExpertAdvisor)ser.Deserialize(new StringReader(xml));
			loaded.Loaded = true;
			return loaded;
		}

		public void DeleteExpertAdvisor(ExpertAdvisor ea)
		{
			// A public advisor can be deleted only when the user's licence key contains its
			// License; listed public stubs carry "Public", so the key must contain that text.
			if (ea.IsPublic && !frmMain.LicenseKey.Contains(ea.License))
			{
				throw new ExpertAdvisorIOException("You do not have permission to delete this expert advisor");
			}

			try
			{
				string license = ea.IsPublic ? "Public" : frmMain.LicenseKey;
				// Deletion overwrites the stored XML with an empty string instead of removing the
				// key.
				svc.SetUserData(frmMain.ClientID, frmMain.ClientPassword, license, "Expert Advisor: " + ea.Name, "");
			}
			catch (System.Exception exc)
			{
				throw new ExpertAdvisorIOException(exc.Message);
			}
		}
    }
}
