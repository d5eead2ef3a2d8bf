using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Login details for Tango, keyed by the TANGO constant.
/// </summary>
internal class TangoAuthInfo : AuthSysInfo {
  internal string TangoId = string.Empty;
  internal TangoAuthInfo(System.EventHandler ev) : base(ev) {
  }

  internal TangoAuthInfo(Dictionary<string, object> dic) : base(null) {
    if (dic.ContainsKey(TANGO)) {
      TangoId = (string)dic[TANGO];
    }
  }

  internal override AuthProvider m_AuthType {
    get {
      return AuthProvider.tango;
    }
  }

  internal override bool IsEmpty() {
    return TangoId == string.Empty;
  }

  /// <summary>
  /// Writes the same JSON shape as the other login methods: the auth type followed by one value.
  /// </summary>
  internal override string Save() {
    string str = "{ \"auth_type\":";
    str = str + "\"" + m_AuthType + "\"";
    str += ",";
    str += "\"tango\":\"" + TangoId + "\"";
    str += "}";
    return str;
  }

  internal override string GetConnectionString() {
    // The id is URL-escaped before it is appended to the query.
    return "&type=" + m_AuthType + "&tango=" + WWW.EscapeURL(TangoId);
  }

  internal override Dictionary<string, string> GetParametrs() {
    Dictionary<string, string> prms = new Dictionary<string, string>();
    prms.Add(TANGO, TangoId);
    return prms;
  }

  internal override void SetParametrs(Dictionary<string, string> prms) {
    if (prms.ContainsKey(TANGO)) {
      TangoId = prms[TANGO];
    } else {
      TangoId = string.Empty;
    }
  }
}
