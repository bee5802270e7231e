using System;

namespace CALVAVO.XM.ScConfigH
{
    /// <summary>
    /// 卡片类型，处理进制有时不是1 即不是可以叠加的类型
    /// </summary>
    [Flags]
    public enum XM_CARD_PROTOCOL_FLAGS : uint
    {
        /// <summary>
        /// High word 0x0003 and low word 0x0003 share this one value.
        /// </summary>
        XM_CARD_PROTOCOL_FLAG = 0x00030003,//(196611)  第m_4bit 0x03 Host interface (USB) 第l_4bit 0x03 Transmission mode (  ISO/IEC 15693)

    }


}
