using System;

// A mail to the help desk: its subject names the kind of problem, its body carries what support needs to know.
public class Email
{
  public enum Type { IN_APP_PURCHASE, ACCOUNT_BLOCKED, BUG_REPORT, DIAMOND_REWARD, OTHER }

  Type type;

  public Email (Type type) {
    this.type = type;
  }

  public string GetMailtoURL (string address) {
    string body = "\n\n>UID:" + Game.runtimeData.user.uid + "\n" +
                  ">Version:" + Core.Config.VERSION + "." + Core.Config.REVISION + "(" + Core.Config.defaultLocale + ")" + "\n" +
                  ">OS:" + Native.SystemInformation.Platform + "(" + Native.SystemInformation.PlatformVersion + ")" + "\n" +
                  ">Device:" + Native.SystemInformation.DeviceModel;
    return "mailto:" + address + "?subject=" + Uri.EscapeDataString("[" + type + "] " + Locale.t("MENU_72")) +
           "&body=" + Uri.EscapeDataString(body);
  }
}
