/*
 * AFC file open modes numbered 1 through 6; they are plain values, not a flags enum.
 */
namespace NORSANEX {

public enum AFCFileOpenMode {
  AFCFileOpenModeReadOnly = 0x00000001,
  AFCFileOpenModeReadWrite = 0x00000002,
  AFCFileOpenModeWriteOnly = 0x00000003,
  AFCFileOpenModeWriteRead = 0x00000004,
  AFCFileOpenModeApped = 0x00000005,
  AFCFileOpenModeReadApped = 0x00000006
}

}
