/*
 * Login method holding one ok string, read from a parsed dictionary or a string map. Save returns
 * an empty text, and the connection string is the raw value with no prefix or escaping. It counts
 * as empty when the value is empty.
 */
using System.Collections.Generic;

internal class OkAuthInfo : AuthSysInfo {
  internal string OkValue = string.Empty;
  internal OkAuthInfo(System.EventHandler ev) : base(ev) {
  }

  internal OkAuthInfo(Dictionary<string, object> dic) : base(null) {
    if (dic.ContainsKey("ok")) {
      OkValue = (string)dic["ok"];
    }
  }

  internal override AuthProvider m_AuthType {
    get {
      return AuthProvider.ok;
    }
  }

  internal override string Save() {
    return string.Empty;
  }

  internal override string GetConnectionString() {
    return OkValue;
  }

  internal override Dictionary<string, string> GetParametrs() {
    Dictionary<string, string> prms = new Dictionary<string, string>();
    prms.Add("ok", OkValue);
    return prms;
  }

  internal override void SetParametrs(Dictionary<string, string> prms) {
    if (prms.ContainsKey("ok")) {
      OkValue = prms["ok"];
    } else {
      // A map with no ok entry clears the value.
      OkValue = string.Empty;
    }
  }

  internal override bool IsEmpty() {
    return OkValue == string.Empty;
  }
}
