// Stand-in for the app framework (WAF) sign-in, licence and update service: nobody is ever signed in, no licence is held, every purchase stays unpaid.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Syromex.AppFramework.Account;

namespace Syromex.AppFramework.Foundation
{
	public static class WAF
	{
		private static readonly MemberInfo logonMember = new MemberInfo { Email = string.Empty };

		public static event EventHandler MemberLicenseChanged;
		public static event EventHandler MemberStatusChanged;
		public static event EventHandler LicenseLoaded;
		public static event FeatureShowingEventHandler FeatureShow;

		public static Color Color { get; set; }

		public static bool HasLogon
		{
			get { return false; }
		}

		public static MemberInfo LogonMember
		{
			get { return logonMember; }
		}

		public static bool OnStart(string appId, string languageId)
		{
			Trace.WriteLine("WAF.OnStart " + appId + " (" + languageId + "): no account service, never signed in");
			return true;
		}

		public static void OnExit()
		{
		}

		/// <summary>No licence is held, so every function needs one.</summary>
		public static AuthorizationStatus CheckAuth(string functionId, string deviceId)
		{
			return AuthorizationStatus.Needed;
		}

		public static WAFLicenseInfo GetLicense(string functionId)
		{
			return null;
		}

		public static void LoadLicenses(object userState)
		{
			EventHandler loaded = LicenseLoaded;
			if (loaded != null)
			{
				loaded(null, EventArgs.Empty);
			}
		}

		public static void UpdateAuth(string functionId, string deviceId)
		{
		}

		public static void ShowLoginForm(IntPtr owner)
		{
			Trace.WriteLine("WAF.ShowLoginForm: the account service cannot be reached");
		}

		public static void ShowMemberForm(IntPtr owner)
		{
			Trace.WriteLine("WAF.ShowMemberForm: nobody is signed in");
		}

		public static DialogResult ShowPurchaseForm(IntPtr owner, string[] functionIds, bool showTrial, bool showLogin, object userState)
		{
			Trace.WriteLine("WAF.ShowPurchaseForm " + string.Join(",", functionIds) + ": the store cannot be reached, nothing bought");
			return DialogResult.Cancel;
		}

		public static DialogResult ShowPurchaseForm(IntPtr owner, string functionId, bool showTrial, bool showLogin, object userState)
		{
			return ShowPurchaseForm(owner, new[] { functionId }, showTrial, showLogin, userState);
		}

		public static void ShowUpdateForm(IntPtr owner)
		{
			Trace.WriteLine("WAF.ShowUpdateForm: no update available");
		}

		public static void ShowAutoUpdateForm(IntPtr owner)
		{
			Trace.WriteLine("WAF.ShowAutoUpdateForm: no update available");
		}
	}
}
