/*
 * Login method holding one mgates string, read from a parsed dictionary or from a string map. Save
 * returns an empty text. The connection string is the raw value itself, with no type prefix and no
 * escaping. The method counts as empty when the value is empty.
 */
using System.Collections.Generic;

internal class MgatesAuthInfo : AuthSysInfo {
  internal string MgatesValue = string.Empty;
  internal MgatesAuthInfo(System.EventHandler ev) : base(ev) {
  }

  internal MgatesAuthInfo(Dictionary<string, object> dic) : base(null) {
    if (dic.ContainsKey("mgates")) {
      MgatesValue = (string)dic["mgates"];
    }
  }

  internal override AuthProvider m_AuthType {
    get {
      return AuthProvider.mgates;
    }
  }

  internal override string Save() {
    return string.Empty;
  }

  internal override string GetConnectionString() {
    return MgatesValue;
  }

  internal override Dictionary<string, string> GetParametrs() {
    Dictionary<string, string> prms = new Dictionary<string, string>();
    prms.Add("mgates", MgatesValue);
    return prms;
  }

  internal override void SetParametrs(Dictionary<string, string> prms) {
    if (prms.ContainsKey("mgates")) {
      MgatesValue = prms["mgates"];
    } else {
      // A map with no mgates entry clears the value, so IsEmpty then returns true.
      MgatesValue = string.Empty;
    }
  }

  internal override bool IsEmpty() {
    return MgatesValue == string.Empty;
  }
}
