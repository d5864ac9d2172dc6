/*
 * Chooses the USB driver for a servo type. SDH gets a new TRC_USB, while SDA, SDB, SDAP and any
 * other type get a new SI_USB.
 */
using System;

namespace GalvoNor
{
    /// <summary>
    /// 依伺服類型建立USB驅動
    /// </summary>
    [Serializable()]
    static class UsbDriverManager
    {
        public static IUsbDriver CreateNewUsbDriver(ServoTypes servoType)
        {
            switch (servoType)
            {
                case ServoTypes.SDA:
                case ServoTypes.SDB:
                case ServoTypes.SDAP:
                    return new SI_USB();
                case ServoTypes.SDH:
                    return new TRC_USB();
                default:
                    return new SI_USB();
            }            
        }
    }
}
