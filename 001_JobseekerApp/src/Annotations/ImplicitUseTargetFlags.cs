/*
 * Target flags where Default equals Itself (1) and WithMembers combines 1|2 = 3.
 */
using System;

namespace JobseekerApp.Annotations
{
  [Flags]
  public enum ImplicitUseTargetFlags
  {
    Default = Itself,
    Itself = 1,
    Members = 2,
    WithMembers = Itself | Members
  }
}
