using System.Linq;

namespace GalvoNor
{
    /// <summary>
    /// 驅動器擷取定義: the capture items of the motor response form and how their raw values
    /// scale. Rows are indexed by (int)ServoType / 2 (SDA/SDB, SDH/SDAP); item 0 is "none". A raw
    /// value times 2^-Q (ChannelQFormats[family][item - 1]) times the model's user scale
    /// (ChannelUserScales[model - 1, item - 1], one row per Settings.ServoSeries entry) is the
    /// value in the item's unit.
    /// </summary>
    internal static class DSPDefine
    {
        private static readonly string[] ItemsSDH =
        {
            "無",
            "馬達速度 (rpm)", "速度命令 (rpm)", "轉矩命令 (%)", "轉矩回授 (%)",
            "位置命令 (pulse)", "位置回授 (pulse)", "位置誤差 (pulse)", "位置命令頻率 (kpps)",
            "U 相電流 (A)", "V 相電流 (A)", "W 相電流 (A)", "d 軸電流 (A)", "q 軸電流 (A)",
            "d 軸電壓命令 (V)", "q 軸電壓命令 (V)", "DC 匯流排電壓 (V)",
            "類比速度命令 (V)", "類比轉矩命令 (V)", "負載慣量比 (倍)",
            "編碼器角度 (deg)", "電氣角 (deg)", "速度誤差 (rpm)",
            "平均轉矩 (%)", "峰值轉矩 (%)", "再生負載率 (%)",
            "數位輸入狀態", "數位輸出狀態",
            // Shown only while Shift is held.
            "速度積分器輸出 (%)", "位置迴路輸出 (rpm)", "陷波濾波器輸出 (%)", "觀測器轉矩 (%)",
        };

        public static readonly string[][] ChannelRetrieveItems =
        {
            ItemsSDH.Take(28).ToArray(),
            ItemsSDH,
        };

        private static readonly int[] QFormatsSDH =
        {
            0, 0, 4, 4, 0, 0, 0, 8, 12, 12, 12, 12, 12, 12, 12, 2,
            12, 12, 8, 16, 16, 0, 4, 4, 4, 0, 0, 4, 0, 4, 4,
        };

        public static readonly int[][] ChannelQFormats =
        {
            QFormatsSDH.Take(27).ToArray(),
            QFormatsSDH,
        };

        /// <summary>
        /// Rated current (A) of each Settings.ServoSeries entry; the "00000" entries get 1.
        /// </summary>
        private static readonly double[] RatedCurrents =
        {
            0.9, 1.5, 2.6, 4.5, 3.0, 6.0, 9.0, 12.0, 18.0, 1, 1, 1, 1, 1, 6.0, 9.0, 12.0, 16.0, 26.0, 33.0,
        };

        /// <summary>
        /// Currents scale by the model's rated current (item 9 to 13), the dq voltage commands by
        /// 400 V, the analog commands by 10 V, the angles by 360 degrees; the rest by 1.
        /// </summary>
        public static readonly double[,] ChannelUserScales = userScales();

        private static double[,] userScales()
        {
            double[,] scales = new double[RatedCurrents.Length, QFormatsSDH.Length];

            for (int model = 0; model < RatedCurrents.Length; model++)
            {
                for (int item = 1; item <= QFormatsSDH.Length; item++)
                {
                    scales[model, item - 1] = item >= 9 && item <= 13 ? RatedCurrents[model]
                        : item == 14 || item == 15 ? 400
                        : item == 17 || item == 18 ? 10
                        : item == 20 || item == 21 ? 360
                        : 1;
                }
            }

            return scales;
        }
    }
}
