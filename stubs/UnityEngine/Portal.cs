// Stand-in for the web page that hosts the game and its portal API (initAPI, the stats service
// and the sign-in box). Nothing of the page or its sign-in service is rebuilt: every eval and call
// is logged to standard error, and when the setting PORTAL_USER holds "id|name|token" the page
// answers on the next frame as a page does: the initAPI eval with the named method on the named
// object, the sign-in box with OnKongregateUserSignedIn on that same object. Unset, it answers
// nothing, as off the portal.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static partial class Application
	{
		static string apiObject;

		public static void ExternalEval(string script)
		{
			Debug.Log("page eval: " + script);
			Match init = Regex.Match(script, @"initAPI\('([^']*)',\s*'([^']*)'\)");
			if (init.Success) {
				apiObject = init.Groups[1].Value;
				Answer(apiObject, init.Groups[2].Value);
			}
		}

		public static void ExternalCall(string functionName, params object[] args)
		{
			Debug.Log("page call: " + functionName + "(" + string.Join(", ", args) + ")");
			if (functionName == "kongregate.services.showSignInBox" && apiObject != null)
				Answer(apiObject, "OnKongregateUserSignedIn");
		}

		static void Answer(string objectName, string method)
		{
			string user = Environment.GetEnvironmentVariable("PORTAL_USER");
			if (string.IsNullOrEmpty(user))
				return;
			Engine.Later(() => {
				GameObject target = GameObject.Find(objectName);
				if (target != null)
					target.SendMessage(method, user);
			});
		}
	}
}
