/*
 * AFC result codes: zero means success, and the two error values are stored as negative ints.
 */
namespace NORSANEX {

public enum AFCCode {
  AFCCodePermissionDenied = unchecked((int)0xE800400A),
  AFCCodeRequestedObjectNotFound = unchecked((int)0xE8004008),
  AFCCodeErrorSuccess = 0x00000000
}

}
