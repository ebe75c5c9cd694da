/*
 * Device connection interface codes: FireWire is 0, USB is 1 and Wi-Fi is 2.
 */
namespace NORSANEX {

public enum AMDeviceInterfaceType {
  AMDeviceInterfaceTypeFireWire = 0,
  AMDeviceInterfaceTypeUSB = 1,
  AMDeviceInterfaceTypeWiFi = 2
}

}
