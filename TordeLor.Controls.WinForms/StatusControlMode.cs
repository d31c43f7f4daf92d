/*
 * Enumerates three modes: None, Layout and Freeware; nothing more here.
 */
namespace TordeLor.Controls.WinForms {
  public enum StatusControlMode {
    None,
    Layout,
    Freeware
  }
}
