/*
 * Lists the processor architectures the program tells apart; Unknown is 0, so it is the default.
 */
namespace App.Holders {
internal enum CpuArchitecture {
  Unknown, X86, X64
}
}
