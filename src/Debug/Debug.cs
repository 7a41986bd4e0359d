/*
 * Works out once, at startup, which known machine the process runs on by comparing the lowercased
 * machine name; any other name leaves Machine as Other.
 */
using System;

namespace Torrerix.Core.Debug {
  public static class Debug {
    private static readonly string MachineName;

    public static readonly MachineEnum Machine;

    static Debug() {
      MachineName = Environment.MachineName.ToLower();
      if (MachineName == "renvenex-pc") Machine = MachineEnum.Renvenex;
      if (MachineName == "laptop-prilaza") Machine = MachineEnum.Prilaza;
    }

    public enum MachineEnum {
      Other,
      Renvenex,
      Prilaza,
    }
  }
}
