using System;
using System.Collections.Generic;

internal partial class MailAuthInfo : AuthSysInfo {
  /// <summary>
  /// Credentials for the mail and password login method. The values are read and written through
  /// apf, apg, aph and api.
  /// </summary>
  internal string Mail = string.Empty;
  internal string Password = string.Empty;
  private static EventHandler MailChanged;
  internal MailAuthInfo(EventHandler ev) : base(ev) {
  }

  internal MailAuthInfo(Dictionary<string, object> dic) : base(null) {
    if (dic.ContainsKey("mail")) {
      apg((string)dic["mail"]);
    }

    if (dic.ContainsKey("password")) {
      api((string)dic["password"]);
    }
  }

  private static EventHandler PassChanged = null;
  internal override AuthProvider m_AuthType {
    get {
      return AuthProvider.mail;
    }
  }

  internal override bool IsEmpty() {
    // Counts as empty when either the mail or the password is empty.
    return !(Mail == string.Empty) ? Password == string.Empty : true;
  }

  /// <summary>
  /// The JSON is built by plain string joining with no escaping, so a quote inside a value changes
  /// the output.
  /// </summary>
  internal override string Save() {
    string str = "{ \"auth_type\":";
    str = str + "\"" + m_AuthType + "\"";
    str += ",";
    str += "\"mail\":\"" + apf() + "\",";
    str += "\"password\":\"" + aph() + "\"";
    str += "}";
    return str;
  }

  internal override string GetConnectionString() {
    // Unlike the tango and guest variants, these values are put into the query without URL
    // escaping.
    return "&type=" + m_AuthType + "&mail=" + apf() + "&password=" + aph();
  }

  internal override Dictionary<string, string> GetParametrs() {
    Dictionary<string, string> prms = new Dictionary<string, string>();
    prms.Add("mail", apf());
    prms.Add("password", aph());
    return prms;
  }

  internal override void SetParametrs(Dictionary<string, string> prms) {
    if (prms.ContainsKey("mail")) {
      apg(prms["mail"]);
    } else {
      apg(string.Empty);
    }

    if (prms.ContainsKey("password")) {
      api(prms["password"]);
    } else {
      api(string.Empty);
    }
  }
}
