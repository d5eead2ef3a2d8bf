/// <summary>
/// Holds the known login methods and the current login view, which starts at only_login.
/// </summary>
internal class AuthState {
  internal AuthSysInfo[] AuthInfos = null;
  internal ECurrView CurrView = ECurrView.only_login;
  public AuthState() {
  }
}
