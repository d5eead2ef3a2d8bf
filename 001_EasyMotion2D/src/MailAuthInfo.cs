using System;
using System.Collections.Generic;

internal partial class MailAuthInfo : AuthSysInfo {
  /// <summary>
  /// Credentials for the mail and password login method. The values are written through SetMail and
  /// SetPass, which tell the MailChanged and PassChanged listeners.
  /// </summary>
  internal string Mail = string.Empty;
  internal string Password = string.Empty;
  private static EventHandler MailChanged;
  internal MailAuthInfo(EventHandler ev) : base(ev) {
  }

  internal MailAuthInfo(Dictionary<string, object> dic) : base(null) {
    if (dic.ContainsKey("mail")) {
      SetMail((string)dic["mail"]);
    }

    if (dic.ContainsKey("password")) {
      SetPass((string)dic["password"]);
    }
  }

  private static EventHandler PassChanged = null;

  /// <summary>
  /// Stores the mail and tells the MailChanged listeners, with the mail as the sender.
  /// </summary>
  internal void SetMail(string mail) {
    Mail = mail;
    if (MailChanged != null) {
      MailChanged(mail, null);
    }
  }

  /// <summary>
  /// Stores the password (an MD5 text) and tells the PassChanged listeners.
  /// </summary>
  internal void SetPass(string pass) {
    Password = pass;
    if (PassChanged != null) {
      PassChanged(pass, null);
    }
  }

  // Listeners of MailChanged: AddMailChanged adds, RemoveMailChanged removes.
  internal static void AddMailChanged(EventHandler value) {
    MailChanged += value;
  }

  internal static void RemoveMailChanged(EventHandler value) {
    MailChanged -= value;
  }

  // Listeners of PassChanged: AddPassChanged adds, RemovePassChanged removes.
  internal static void AddPassChanged(EventHandler value) {
    PassChanged += value;
  }

  internal static void RemovePassChanged(EventHandler value) {
    PassChanged -= value;
  }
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
    str += "\"mail\":\"" + Mail + "\",";
    str += "\"password\":\"" + Password + "\"";
    str += "}";
    return str;
  }

  internal override string GetConnectionString() {
    // Unlike the tango and guest variants, these values are put into the query without URL
    // escaping.
    return "&type=" + m_AuthType + "&mail=" + Mail + "&password=" + Password;
  }

  internal override Dictionary<string, string> GetParametrs() {
    Dictionary<string, string> prms = new Dictionary<string, string>();
    prms.Add("mail", Mail);
    prms.Add("password", Password);
    return prms;
  }

  internal override void SetParametrs(Dictionary<string, string> prms) {
    if (prms.ContainsKey("mail")) {
      SetMail(prms["mail"]);
    } else {
      SetMail(string.Empty);
    }

    if (prms.ContainsKey("password")) {
      SetPass(prms["password"]);
    } else {
      SetPass(string.Empty);
    }
  }
}
