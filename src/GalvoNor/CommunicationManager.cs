/*
 * Chooses the ICommunication implementation for a servo type and returns a new instance on each
 * call: SDH and SDAP get a CommunicationAdapter, while SDA, SDB and any other value get a
 * CommunicationActivator.
 */
using System;

namespace GalvoNor
{
    [Serializable]
    internal static class CommunicationManager
    {
        /// <summary>
        /// 生成新的通訊處理物件
        /// </summary>
        /// <param name="servoType">當前的驅動器型號</param>
        public static ICommunication CreateNewCommunication(ServoTypes servoType)
        {
            switch (servoType)
            {
                default:
                case ServoTypes.SDA:
                case ServoTypes.SDB:
                    return new CommunicationActivator();
                case ServoTypes.SDH:
                case ServoTypes.SDAP:
                    return new CommunicationAdapter();
            }
        }
    }
}
