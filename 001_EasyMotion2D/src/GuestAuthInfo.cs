/*
 * Guest login method keyed by a single auth_key string, and it counts as empty when that key is
 * empty. The key comes from a parsed dictionary or from a string map. Save writes it as a small
 * JSON text, the connection string carries it URL-escaped, and it is the only parameter returned.
 */
using System.Collections.Generic;
using UnityEngine;

internal class GuestAuthInfo : AuthSysInfo {
  internal string AuthKey = string.Empty;
  internal GuestAuthInfo(System.EventHandler ev) : base(ev) {
  }

  internal GuestAuthInfo(Dictionary<string, object> dic) : base(null) {
    if (dic.ContainsKey("auth_key")) {
      AuthKey = (string)dic["auth_key"];
    }
  }

  internal override AuthProvider m_AuthType {
    get {
      return AuthProvider.guest;
    }
  }

  internal override bool IsEmpty() {
    return AuthKey == string.Empty;
  }

  internal override string Save() {
    string str = "{ \"auth_type\":";
    str = str + "\"" + m_AuthType + "\"";
    str += ",";
    str += "\"auth_key\":\"" + AuthKey + "\"";
    str += "}";
    return str;
  }

  internal override string GetConnectionString() {
    // Example: with the key abc this gives &type=guest&auth_key=abc, since an enum prints as its
    // member name.
    return "&type=" + m_AuthType + "&auth_key=" + WWW.EscapeURL(AuthKey);
  }

  internal override Dictionary<string, string> GetParametrs() {
    Dictionary<string, string> prms = new Dictionary<string, string>();
    prms.Add("auth_key", AuthKey);
    return prms;
  }

  internal override void SetParametrs(Dictionary<string, string> prms) {
    if (prms.ContainsKey("auth_key")) {
      AuthKey = prms["auth_key"];
    } else {
      // A map with no auth_key clears the key, so IsEmpty then returns true.
      AuthKey = string.Empty;
    }
  }
}
