/*
 * Turns shuttle device input into short human-readable status text and pushes it to listeners.
 * ButtonEvent, ShuttleMoveEvent and JogMove each look up the action currently assigned in the
 * MappingPersister's primary or secondary settings. They pick a label for the device kind and
 * direction and hand it to ShuttleStatusChanged, which raises Status_Changed and starts a WinForms
 * timer. When MaxCount ticks of 420 ms pass with no newer status, the tick handler posts the ready
 * text. ShuttleZoneChanged stores the shuttle's zone separately, so it must be called before a
 * shuttle move for that move's label to carry the matching arrows.
 */
using System;
using System.Windows.Forms;

namespace SDRSharp.ShuttlePlugin
{
    /// <summary>
    /// 保存状态和大多数本地化字符串，设置一个人类可读的有效消息用于显示在控件上
    /// </summary>
    class StatusMinder
    {
        /// <summary>
        /// Read afresh on every lookup through PrimaryMapSettings or SecondaryMapSettings, so the
        /// labels follow whatever assignments the persister holds at the moment of the event.
        /// </summary>
        MappingPersister map;
        /// <summary>
        /// Raised with Invoke and no null check, so at least one handler must be attached before
        /// the first event or status call reaches ShuttleStatusChanged.
        /// </summary>
        public event StatusChanged Status_Changed; //声明StatusChanged事件
        /// <summary>
        /// Resolves to System.Windows.Forms.Timer, so Tick runs through the UI thread's message
        /// loop; it drives the return to the ready text.
        /// </summary>
        Timer statusTimer;
        /// <summary>
        /// Ticks counted since the last status was raised; set back to 0 by each new status and by
        /// the timeout itself.
        /// </summary>
        private int count;

        /// <summary>
        /// 构造函数
        /// </summary>
        public StatusMinder(MappingPersister settingMap)
        {
            // ShuttleZone starts at 0, which adds no direction arrows, so a shuttle label before
            // any ShuttleZoneChanged call has none.
            count = 0;
            ShuttleZone = 0;
            map = settingMap;
            // Each tick is 420 ms. MaxCount is still at its default of 0 here, so the first tick
            // already reaches the limit, and a status raised before any timeout or explicit
            // MaxCount shows for roughly one tick.
            statusTimer = new Timer() { Interval = 420 }; //状态恢复定时器
            statusTimer.Tick += StatusTimer_Tick;
        }

        /// <summary>
        ///按钮定时器时间累计(每次累加1)等于设置过的最大值时定时器停止
        /// </summary>
        void StatusTimer_Tick(object sender, EventArgs e)
        {
            // Example with MaxCount 3: the ticks take count to 1, 2 and 3, and the third tick,
            // about 1.26 s after the last status, triggers the reset below.
            count++;
            if (count >= MaxCount)
            {
                statusTimer.Enabled = false;
                count = 0;
                // From the first timeout onward MaxCount is 3, overriding any value a caller set,
                // so later statuses last three ticks unless MaxCount is set again.
                MaxCount = 3;
                // The ready text goes through the same path as every other status, so listeners
                // receive it as an ordinary Status_Changed event.
                SetCustomStatus("准备好...");
            }
        }

        /// <summary>
        /// An unknown device kind or a button number outside the handled ranges gives an empty
        /// string, which is still raised and still restarts the countdown.
        /// </summary>
        public void ButtonEvent(ShuttleButtonClickEventArgs args)
        {                
            ShuttleStatusChanged(ButtonToString(args));
        }

        /// <summary>
        /// Arrows come from ShuttleZone as last stored, not from the event arguments, so they
        /// reflect the most recent ShuttleZoneChanged call.
        /// </summary>
        public void ShuttleMoveEvent(ShuttleMoveEventArgs args)
        {
            //根据检测变动的圆盘，方向，来更新控制字符串
            ShuttleStatusChanged(ShuttleToString(args));
        }

        /// <summary>
        /// Jog labels carry no arrows; only the direction chooses between the decrease and the
        /// increase text.
        /// </summary>
        public void JogMove(JogEventArgs args)
        {
            //根据检测变动的缓动盘，方向，来更新控制字符串
            ShuttleStatusChanged(JogToString(args));
        }

        /// <summary>
        /// 设置自定义字符串
        /// </summary>
        /// <param name="newStatus">需要设置的字符串，正常为"准备好…"</param>
        public void SetCustomStatus(string newStatus)
        {
            // Public entry for arbitrary text; it resets the countdown exactly like a device event
            // does.
            ShuttleStatusChanged(newStatus);
        }

        private void ShuttleStatusChanged(string newStatus)
        {
            // Resetting here gives each new status the full MaxCount ticks, even if an earlier
            // status was part way through its countdown.
            count = 0;
            //将状态传回接收者（plugin）
            Status_Changed.Invoke(this, new StatusEventArgs(newStatus)); //调用StatusChanged事件
            statusTimer.Enabled = true; //开启状态回复定时器
        }
        /// <summary>
        /// 指定飞梭所在的区域，状态字符串据此显示方向符号
        /// </summary>
        /// <param name="shuttleZone">代表飞梭区域的数值</param>
        public void ShuttleZoneChanged(int shuttleZone)
        {
            // Stored without a range check; ShuttleMappingToString draws arrows only for zones 2
            // to 8, and any other value adds none.
            ShuttleZone = shuttleZone;
        }

        /// <summary>
        /// 当按下一个按键时，设置相应的状态文本，返回要更新的自定义状态文本
        /// </summary>
        /// <param name="e">引发按键事件，提供有关按键详细信息</param>
        /// <returns>Status value the event should present</returns>
        string ButtonToString(ShuttleButtonClickEventArgs e)
        {
            // Stays empty when no branch below matches, for example for a SHUTTLEPRO device, which
            // has no branch of its own.
            string statusString = string.Empty;

            // DeviceNumber picks the settings set: the primary slot reads PrimaryMapSettings, the
            // secondary slot reads SecondaryMapSettings, and any other DeviceNo value matches
            // neither block.
            if (e.DeviceNumber == DeviceNo.SHUTTLEPRIMARY)
            {
                // Only SHUTTLEPRO2 uses the fifteen Pro button properties; the button number
                // indexes them directly, so button 7 reads ProButton7.
                if (e.Device == DeviceType.SHUTTLEPRO2)
                {
                    switch (e.ButtonNumber)
                    {
                        // 升梭的按钮是从0到14
                        case 0:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton0);
                            break;
                        case 1:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton1);
                            break;
                        case 2:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton2);
                            break;
                        case 3:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton3);
                            break;
                        case 4:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton4);
                            break;
                        case 5:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton5);
                            break;
                        case 6:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton6);
                            break;
                        case 7:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton7);
                            break;
                        case 8:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton8);
                            break;
                        case 9:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton9);
                            break;
                        case 10:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton10);
                            break;
                        case 11:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton11);
                            break;
                        case 12:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton12);
                            break;
                        case 13:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton13);
                            break;
                        case 14:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ProButton14);
                            break;
                    }
                }

                // The Express branch has cases only for numbers 4 to 8, so numbers 0 to 3 from
                // this device kind return an empty string.
                if (e.Device == DeviceType.SHUTTLEXPRESS)
                {
                    switch (e.ButtonNumber)
                    {
                        // ShuttleXpress的按钮从4到8
                        case 4:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ExpressButton4);
                            break;
                        case 5:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ExpressButton5);
                            break;
                        case 6:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ExpressButton6);
                            break;
                        case 7:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ExpressButton7);
                            break;
                        case 8:
                            statusString = ButtonMappingToString(map.PrimaryMapSettings.ExpressButton8);
                            break;
                    }
                }
                
            }

            // A separate if rather than an else; since the two DeviceNo values differ, at most one
            // of the two blocks runs.
            if (e.DeviceNumber == DeviceNo.SHUTTLESECONDARY)
            {
                // Same fifteen-way lookup as the primary block but against SecondaryMapSettings,
                // so the two devices can carry different assignments.
                if (e.Device == DeviceType.SHUTTLEPRO2)
                {
                    switch (e.ButtonNumber)
                    {
                        // 从0到14
                        case 0:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton0);
                            break;
                        case 1:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton1);
                            break;
                        case 2:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton2);
                            break;
                        case 3:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton3);
                            break;
                        case 4:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton4);
                            break;
                        case 5:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton5);
                            break;
                        case 6:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton6);
                            break;
                        case 7:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton7);
                            break;
                        case 8:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton8);
                            break;
                        case 9:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton9);
                            break;
                        case 10:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton10);
                            break;
                        case 11:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton11);
                            break;
                        case 12:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton12);
                            break;
                        case 13:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton13);
                            break;
                        case 14:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ProButton14);
                            break;
                    }
                }

                // Express buttons 4 to 8 of the secondary device read ExpressButton4 to
                // ExpressButton8 from SecondaryMapSettings.
                if (e.Device == DeviceType.SHUTTLEXPRESS)
                {
                    switch (e.ButtonNumber)
                    {
                        // 从4到8
                        case 4:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ExpressButton4);
                            break;
                        case 5:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ExpressButton5);
                            break;
                        case 6:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ExpressButton6);
                            break;
                        case 7:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ExpressButton7);
                            break;
                        case 8:
                            statusString = ButtonMappingToString(map.SecondaryMapSettings.ExpressButton8);
                            break;
                    }
                }
                
            }

            return statusString;
        }

        /// <summary>
        /// 一个长的switch表达式，它将检查按键的分配并返回一个用户可读的值，该值将会在控制上显示数秒
        /// 除非在进一步的互动中它会被覆盖
        /// </summary>
        /// <param name="buttonMap">按钮映射值</param>
        /// <returns>返回要传递给事件处理程序的值</returns>
        string ButtonMappingToString(ButtonMapping buttonMap)
        {
            // Empty is returned only for a value outside the named ButtonMapping members, since
            // each of the fifty named members has its own case.
            string newStatus = string.Empty;

            switch (buttonMap)
            {
                // Cases are matched by value, so their order here, which does not follow the
                // enum's numbering, has no effect.
                case ButtonMapping.AMDetector:
                    newStatus = "设AM检波器";
                    break;
                case ButtonMapping.ContrastDown:
                    newStatus = "减少反差";
                    break;
                case ButtonMapping.ContrastUp:
                    newStatus = "增加反差";
                    break;
                case ButtonMapping.CWDetector:
                    newStatus = "设CW检波器";
                    break;
                case ButtonMapping.DecreaseFilterStep:
                    newStatus = "减少滤波器步进";
                    break;
                case ButtonMapping.DecreaseFrequencyStep:
                    newStatus = "减少频率步进";
                    break;
                case ButtonMapping.DecreaseVolume:
                    newStatus = "减少音量";
                    break;
                case ButtonMapping.DSBDetector:
                    newStatus = "设DSB检波器";
                    break;
                case ButtonMapping.FFTZoomIn:
                    newStatus = "放大FFT";
                    break;
                case ButtonMapping.FFTZoomOut:
                    newStatus = "缩小FFT";
                    break;
                case ButtonMapping.FilterBandWidthDown:
                    newStatus = "减少滤波器带宽";
                    break;
                case ButtonMapping.FilterBandwidthUp:
                    newStatus = "增加滤波器带宽";
                    break;
                case ButtonMapping.IncreaseFilterStep:
                    newStatus = "增加滤波器步进";
                    break;
                case ButtonMapping.IncreaseFrequencyStep:
                    newStatus = "增加频率步进";
                    break;
                case ButtonMapping.IncreaseVolume:
                    newStatus = "增加音量";
                    break;
                case ButtonMapping.LSBDetector:
                    newStatus = "设LSB检波器";
                    break;
                case ButtonMapping.NFMDetector:
                    newStatus = "设NFM检波器";
                    break;
                // An unassigned button still produces a label telling the user nothing is
                // assigned, rather than an empty string.
                case ButtonMapping.None:
                    newStatus = "未将操作分配给按钮";
                    break;
                case ButtonMapping.OffsetDown:
                    newStatus = "减少补偿";
                    break;
                case ButtonMapping.OffsetUp:
                    newStatus = "增加补偿";
                    break;
                case ButtonMapping.RangeDown:
                    newStatus = "减少量程";
                    break;
                case ButtonMapping.RangeUp:
                    newStatus = "增加量程";
                    break;
                case ButtonMapping.RAWDetector:
                    newStatus = "设RAW检波器";
                    break;
                case ButtonMapping.SquelchLevelDown:
                    newStatus = "减少静噪电平";
                    break;
                case ButtonMapping.SquelchLevelUp:
                    newStatus = "增加静噪电平";
                    break;
                case ButtonMapping.ToggleAGC:
                    newStatus = "切换AGC 关/开";
                    break;
                case ButtonMapping.ToggleFMStereo:
                    newStatus = "切换FM立体声 关/开";
                    break;
                case ButtonMapping.ToggleMarkPeaks:
                    newStatus = "切换标记峰值";
                    break;
                case ButtonMapping.ToggleMute:
                    newStatus = "切换静音";
                    break;
                case ButtonMapping.ToggleRadio:
                    newStatus = "切换电台 关/开";
                    break;
                case ButtonMapping.ToggleSnapToGrid:
                    newStatus = "切换对齐网格 关/开";
                    break;
                case ButtonMapping.ToggleSquelch:
                    newStatus = "切换静噪 关/开";
                    break;
                case ButtonMapping.ToggleSwapIQ:
                    newStatus = "切换交换IQ 关/开";
                    break;
                case ButtonMapping.ToggleTimeMarkers:
                    newStatus = "切换时间标记 关/开";
                    break;
                case ButtonMapping.USBDetector:
                    newStatus = "设USB检波器";
                    break;
                case ButtonMapping.WFMDetector:
                    newStatus = "设WFM检波器";
                    break;
                // The cycling actions get a fixed up or down label; the label does not name which
                // shuttle or jog function becomes current.
                case ButtonMapping.ShuttleAssignmentUp:
                    newStatus = "循环飞梭功能上";
                    break;
                case ButtonMapping.ShuttleAssignmentDown:
                    newStatus = "循环飞梭功能下";
                    break;
                case ButtonMapping.JogAssignmentUp:
                    newStatus = "循环缓动功能上";
                    break;
                case ButtonMapping.JogAssignmentDown:
                    newStatus = "循环缓动功能下";
                    break;
                case ButtonMapping.Tune10m:
                    newStatus = "调谐10米波段";
                    break;
                case ButtonMapping.Tune160m:
                    newStatus = "调谐160米波段";
                    break;
                case ButtonMapping.Tune20m:
                    newStatus = "调谐20米波段";
                    break;
                case ButtonMapping.Tune2m:
                    newStatus = "调谐2米波段";
                    break;
                case ButtonMapping.Tune40m:
                    newStatus = "调谐40米波段";
                    break;
                case ButtonMapping.Tune70cm:
                    newStatus = "调谐70厘米波段";
                    break;
                case ButtonMapping.Tune80m:
                    newStatus = "调谐80米波段";
                    break;
                case ButtonMapping.TuneAirBand:
                    newStatus = "调谐航空波段";
                    break;
                case ButtonMapping.TuneAMBroadcast:
                    newStatus = "调谐AM广播波段";
                    break;
                case ButtonMapping.TuneFMBroadcast:
                    newStatus = "调谐FM广播波段";
                    break;
                default:
                    break;
            }

            return newStatus;
        }

        string JogToString(JogEventArgs e)
        {
            // Remains empty for any device kind other than SHUTTLEXPRESS or SHUTTLEPRO2 and for a
            // DeviceNo outside the two cases.
            string outputString = string.Empty;
            // DeviceNumber chooses the settings set first, then Device chooses between the Express
            // and the Pro jog assignment within it.
            switch (e.DeviceNumber)
            {
                case DeviceNo.SHUTTLEPRIMARY:
                    {
                        if (e.Device == DeviceType.SHUTTLEXPRESS)
                        {
                            outputString = JogMappingToString(map.PrimaryMapSettings.ExpressJog, e.Direction);
                        }
                        if (e.Device == DeviceType.SHUTTLEPRO2)
                        {
                            outputString = JogMappingToString(map.PrimaryMapSettings.ProJog, e.Direction);
                        }
                        break;
                    }
                case DeviceNo.SHUTTLESECONDARY:
                    {
                        if (e.Device == DeviceType.SHUTTLEXPRESS)
                        {
                            outputString = JogMappingToString(map.SecondaryMapSettings.ExpressJog, e.Direction);
                        }
                        if (e.Device == DeviceType.SHUTTLEPRO2)
                        {
                            outputString = JogMappingToString(map.SecondaryMapSettings.ProJog, e.Direction);
                        }
                        break;
                    }
            }


            return outputString;
        }

        string ShuttleToString(ShuttleMoveEventArgs e)
        {
            string outputString = string.Empty;
            // Mirrors JogToString but reads the shuttle assignments and passes a three-way
            // ShuttleDirection, whose Center case ShuttleMappingToString treats specially.
            switch (e.DeviceNumber)
            {
                case DeviceNo.SHUTTLEPRIMARY:
                    {
                        if (e.Device == DeviceType.SHUTTLEXPRESS)
                        {
                            outputString = ShuttleMappingToString(map.PrimaryMapSettings.ExpressShuttle, e.Direction);
                        }
                        if (e.Device == DeviceType.SHUTTLEPRO2)
                        {
                            outputString = ShuttleMappingToString(map.PrimaryMapSettings.ProShuttle, e.Direction);
                        }
                        break;
                    }
                case DeviceNo.SHUTTLESECONDARY:
                    {
                        if (e.Device == DeviceType.SHUTTLEXPRESS)
                        {
                            outputString = ShuttleMappingToString(map.SecondaryMapSettings.ExpressShuttle, e.Direction);
                        }
                        if (e.Device == DeviceType.SHUTTLEPRO2)
                        {
                            outputString = ShuttleMappingToString(map.SecondaryMapSettings.ProShuttle, e.Direction);
                        }
                        break;
                    }
            }


            return outputString;
        }


        /// <summary>
        /// 为更新显示属性的状态文本，把选择玩的映射和飞梭前进的方向作为参数，飞梭区域朝之前设置的方向转换，也会需要
        /// 飞梭区域处于前进状态
        /// </summary>
        /// <param name="shuttleMap">现行飞梭映射设置</param>
        /// <param name="direction">飞梭方向：左，中，右</param>
        /// <returns>返回要传递给事件处理程序的值</returns>
        string ShuttleMappingToString(ShuttleMapping shuttleMap, ShuttleDirection direction)
        {
            string newStatus = string.Empty;
            // Holds the arrow suffix, which grows by one arrow for each zone above 1.
            string awayFromZero = string.Empty;

            /*
            * Set the symbols for left/right shuttle display 
            * 设置左右飞梭显示的符号
            */
            if (direction == ShuttleDirection.Left)
            {
                // Zones 0 and 1 add nothing and zones 2 to 8 add zone minus one arrows, so zone 5
                // to the left gives a space and four left arrows.
                switch (ShuttleZone)
                {
                    case 0:
                        awayFromZero = string.Empty;
                        break;
                    case 1:
                        awayFromZero = string.Empty;
                        break;
                    case 2:
                        awayFromZero = " <";
                        break;
                    case 3:
                        awayFromZero = " <<";
                        break;
                    case 4:
                        awayFromZero = " <<<";
                        break;
                    case 5:
                        awayFromZero = " <<<<";
                        break;
                    case 6:
                        awayFromZero = " <<<<<";
                        break;
                    case 7:
                        awayFromZero = " <<<<<<";
                        break;
                    case 8:
                        awayFromZero = " <<<<<<<";
                        break;
                }
            }

            if (direction == ShuttleDirection.Right)
            {
                // Same scale to the right: zone 3 gives two right arrows and zone 8 gives seven.
                switch (ShuttleZone)
                {
                    case 0:
                        awayFromZero = string.Empty;
                        break;
                    case 1:
                        awayFromZero = string.Empty;
                        break;
                    case 2:
                        awayFromZero = " >";
                        break;
                    case 3:
                        awayFromZero = " >>";
                        break;
                    case 4:
                        awayFromZero = " >>>";
                        break;
                    case 5:
                        awayFromZero = " >>>>";
                        break;
                    case 6:
                        awayFromZero = " >>>>>";
                        break;
                    case 7:
                        awayFromZero = " >>>>>>";
                        break;
                    case 8:
                        awayFromZero = " >>>>>>>";
                        break;
                }
            }

            // Center clears the suffix, so a centred shuttle never shows arrows even if
            // ShuttleZone still holds a higher zone.
            if (direction == ShuttleDirection.Center)
            {
                awayFromZero = string.Empty;
            }

            // Each mapped action takes its decrease label for Left and its increase label for
            // Right; Center leaves it empty here and is replaced below.
            switch (shuttleMap)
            {
                case ShuttleMapping.Contrast:
                    if (direction == ShuttleDirection.Left)
                    {
                        newStatus = "减少反差";
                    }
                    if (direction == ShuttleDirection.Right)
                    {
                        newStatus = "增加反差";
                    }
                    break;
                case ShuttleMapping.FilterBandwidth:
                    if (direction == ShuttleDirection.Left)
                    {
                        newStatus = "减少滤波器带宽";
                    }
                    if (direction == ShuttleDirection.Right)
                    {
                        newStatus = "增加滤波器带宽";
                    }
                    break;
                case ShuttleMapping.Frequency:
                    if (direction == ShuttleDirection.Left)
                    {
                        newStatus = "减少频率";
                    }
                    if (direction == ShuttleDirection.Right)
                    {
                        newStatus = "增加频率";
                    }
                    break;
                // None ignores direction, so Left and Right get the same label, with the arrows
                // still appended.
                case ShuttleMapping.None:
                    newStatus = "缓动盘没有指定动作";
                    break;
                case ShuttleMapping.Offset:
                    if (direction == ShuttleDirection.Left)
                    {
                        newStatus = "减少补偿";
                    }
                    if (direction == ShuttleDirection.Right)
                    {
                        newStatus = "增加补偿";
                    }
                    break;
                case ShuttleMapping.Range:
                    if (direction == ShuttleDirection.Left)
                    {
                        newStatus = "减少量程";
                    }
                    if (direction == ShuttleDirection.Right)
                    {
                        newStatus = "增加量程";
                    }
                    break;
                case ShuttleMapping.Squelch:
                    if (direction == ShuttleDirection.Left)
                    {
                        newStatus = "减少静噪";
                    }
                    if (direction == ShuttleDirection.Right)
                    {
                        newStatus = "增加静噪";
                    }
                    break;
                case ShuttleMapping.Volume:
                    if (direction == ShuttleDirection.Left)
                    {
                        newStatus = "减少音量";
                    }
                    if (direction == ShuttleDirection.Right)
                    {
                        newStatus = "增加音量";
                    }
                    break;
                case ShuttleMapping.Zoom:
                    if (direction == ShuttleDirection.Left)
                    {
                        newStatus = "缩小FFT";
                    }
                    if (direction == ShuttleDirection.Right)
                    {
                        newStatus = "放大FFT";
                    }
                    break;
            }

            // Runs after the mapping switch, so Center always shows the ready text whatever the
            // assignment is, None included.
            if (direction == ShuttleDirection.Center)
            {
                newStatus = "准备好...";
            }

            // Worked example: Volume, Right and zone 3 give the increase-volume label followed by
            // a space and two right arrows.
            return newStatus + awayFromZero;
        }

        /// <summary>
        /// Builds the jog label the same way as the shuttle label, but with no arrows and no Center
        /// case, because JogDirection has only Left and Right.
        /// </summary>
        string JogMappingToString(JogMapping jogMap, JogDirection direction)
        {
            string newStatus = string.Empty;

            switch (jogMap)
            {
                case JogMapping.Contrast:
                    if (direction == JogDirection.Left)
                    {
                        newStatus = "减少反差";
                    }
                    if (direction == JogDirection.Right)
                    {
                        newStatus = "增加反差";
                    }
                    break;
                case JogMapping.FilterBandwidth:
                    if (direction == JogDirection.Left)
                    {
                        newStatus = "减少滤波器带宽";
                    }
                    if (direction == JogDirection.Right)
                    {
                        newStatus = "增加滤波器带宽";
                    }
                    break;
                case JogMapping.Frequency:
                    if (direction == JogDirection.Left)
                    {
                        newStatus = "减少频率";
                    }
                    if (direction == JogDirection.Right)
                    {
                        newStatus = "增加频率";
                    }
                    break;
                // As with the shuttle, None gives one label whatever the direction.
                case JogMapping.None:
                    newStatus = "缓动盘没有指定动作";
                    break;
                case JogMapping.Offset:
                    if (direction == JogDirection.Left)
                    {
                        newStatus = "减少补偿";
                    }
                    if (direction == JogDirection.Right)
                    {
                        newStatus = "增加补偿";
                    }
                    break;
                case JogMapping.Range:
                    if (direction == JogDirection.Left)
                    {
                        newStatus = "减少量程";
                    }
                    if (direction == JogDirection.Right)
                    {
                        newStatus = "增加量程";
                    }
                    break;
                case JogMapping.Squelch:
                    if (direction == JogDirection.Left)
                    {
                        newStatus = "减少静噪";
                    }
                    if (direction == JogDirection.Right)
                    {
                        newStatus = "增加静噪";
                    }
                    break;
                case JogMapping.Volume:
                    if (direction == JogDirection.Left)
                    {
                        newStatus = "减少音量";
                    }
                    if (direction == JogDirection.Right)
                    {
                        newStatus = "增加音量";
                    }
                    break;
                case JogMapping.Zoom:
                    if (direction == JogDirection.Left)
                    {
                        newStatus = "缩小FFT";
                    }
                    if (direction == JogDirection.Right)
                    {
                        newStatus = "放大FFT";
                    }
                    break;
            }

            return newStatus;
        }

        /// <summary>
        /// Last zone passed to ShuttleZoneChanged; only ShuttleMappingToString reads it, to size
        /// the arrow suffix.
        /// </summary>
        int ShuttleZone { get; set; }

        //状态定时器最大计数
        public int MaxCount { get; set; } 

        /// <summary>
        /// Handler signature for Status_Changed; the sender is the StatusMinder and the text
        /// arrives in StatusEventArgs.Status.
        /// </summary>
        public delegate void StatusChanged(object sender, StatusEventArgs e);
    }
}
