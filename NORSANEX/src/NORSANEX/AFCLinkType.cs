/*
 * AFC link kinds: a hard link is 1 and a symbolic link is 2.
 */
namespace NORSANEX {

public enum AFCLinkType {
  AFCLinkTypeHardLink = 1,
  AFCLinkTypeSymLink = 2
}

}
