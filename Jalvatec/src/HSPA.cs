/*
 * Managed declarations for the native HSPA modem library. Each static extern method binds to an
 * export of ./HSPA.dll, which is loaded when the first of them is called. Arguments follow the
 * default P/Invoke marshalling, since no CharSet or MarshalAs is given. In ctlMain the link is
 * opened with EWF_HSPA_Init, and the SIM, APN, signal and dial-up calls follow;
 * EWF_HSPA_CloseComPort drops the port before a fresh init. The PinCode field carries the PIN text
 * that ctlMain turns into bytes for EWF_HSPA_UnLockPin.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The class is unsafe because several signatures take byte* buffers. Callers pin the managed array
/// with fixed, so its address cannot move while the native call runs.
/// </summary>
unsafe class HSPA
{
     /// <summary>
     /// ctlMain reads 0 as success and ends the program on 5 or 6. If the DLL cannot be loaded, the
     /// call throws instead of returning, and ctlMain then keeps its default result of 1.
     /// </summary>
     [DllImport("./HSPA.dll")]
     public static extern int EWF_HSPA_Init();

     [DllImport("./HSPA.dll")]
     public static extern void EWF_HSPA_Close();

     /// <summary>
     /// A byte[] argument is passed as a pointer to the array's first element, with Length giving
     /// the capacity the caller allocated.
     /// </summary>
     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_GetSubsriberNumber(byte[] SubscriberNumber, int Length);

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_SetSubsriberNumber(byte[] Number);

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_SetUSTSMode(int mode);

     /// <summary>
     /// ctlMain reads this on every timer1 tick into its USTSEvent field.
     /// </summary>
     [DllImport("./HSPA.dll")]
     public static extern ushort EWF_HSPA_QueryUSTSEvent();

     /// <summary>
     /// ctlMain treats 99 and 0 as no usable signal and otherwise maps the value to bars at
     /// thresholds 8, 13, 18 and 22; for example, 20 shows four bars.
     /// </summary>
     [DllImport("./HSPA.dll")]
     public static extern byte EWF_HSPA_GetSignalQuality();

     [DllImport("./HSPA.dll")]
     public static extern byte EWF_HSPA_GetSignalLevel();

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_QueryPinStatus();

     /// <summary>
     /// As ctlMain reads it, 1 asks for the PIN and 2 to 4 end the program. 5 causes a 3-second
     /// wait and a second read that must return 0.
     /// </summary>
     [DllImport("./HSPA.dll")]
     public static extern ushort EWF_HSPA_GetPinStatus();

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_GetPinRemaining(ref int pin1,ref int pin2,ref int puk1,ref int puk2);


     /// <summary>
     /// Strings are marshalled as null-terminated ANSI text, the default when no CharSet is set.
     /// </summary>
     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_SetEnterPinCode(string buf);

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_SetEnterPukCode(string Puk, string Pin);

  
     /// <summary>
     /// A bool result uses the default 4-byte Win32 BOOL marshalling, so any nonzero native value
     /// reads as true.
     /// </summary>
     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_SetLockPin(bool enable, byte[] Pin);

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_SetLockPin1(bool enable, byte[] Pin);

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_SetLockPin2(bool enable, byte[] Pin);

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_GetLockPin1();

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_GetLockPin2();

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_UnLockSIM();

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_InitSIM();


     /// <summary>
     /// ctlMain passes the ASCII bytes of PinCode pinned with fixed; on false it reads the
     /// remaining tries and exits.
     /// </summary>
     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_UnLockPin(byte* pin);

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_SetSpeakerVolume(byte Volume);

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_CreateGPRSEntry(string ProfileName, string PhoneNumber);

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_CreateGPRSEntryEx(string ProfileName, string PhoneNumber, string APN); 
 
     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_DialUpConnect(string ProfileName, string PhoneNumber, string UserName, string Password, string Char);

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_DialUpDisconnect(); 

     /// <summary>
     /// ctlMain treats a nonzero return as connected, divides TotalTime by 1000 and splits the
     /// result into hours, minutes and seconds.
     /// </summary>
     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_DialUpStatus(ref uint ConnectStatus, ref uint ReceiveRate, ref uint TotalTime);

 
     [DllImport("./HSPA.dll")]
     public static extern uint  EWF_HSPA_QuerynReceiveRate();

     
     [DllImport("./HSPA.dll")]
     public static extern uint  EWF_HSPA_QuerynTransmitRate();


     /// <summary>
     /// ctlMain maps codes 1 to 4 to model names and treats 2 and 4 as voice-capable; any other
     /// code leaves the model label unchanged.
     /// </summary>
     [DllImport("./HSPA.dll")]
     public static extern int EWF_HSPA_QueryModule();

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_SetConnectMode(byte Mode);
        
     [DllImport("./HSPA.dll")]
     public static extern uint  EWF_HSPA_SetAPN(byte* APN);

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_GetAPN(byte* apn, int Length);

     /// <summary>
     /// In ctlMain.init_HSPAInfo a zero return is the success case, unlike most uint results
     /// elsewhere.
     /// </summary>
     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_GetOperatorName(byte* OperatorName, int Length);

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_QueryIMSI(byte* IMSI, int Length);

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_QueryFWVersion(byte* FWVersion, int Length);

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_SetDisplayCallInNumber();

     [DllImport("./HSPA.dll")]
     public static extern bool  EWF_HSPA_QueryCallInNumber(byte[] CallInNumber, int Length);

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_QueryCallOutNumber(byte[] CallOutNumber, int Length);

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_QueryComment(byte[] Comment, int Length);

     [DllImport("./HSPA.dll")]
     public static extern ushort EWF_HSPA_EnableMissCallAlert(bool Enable);

     [DllImport("./HSPA.dll")]
     public static extern ushort EWF_HSPA_QueryMissCallStatus();

     [DllImport("./HSPA.dll")]
     public static extern ushort EWF_HSPA_MissCallReset();
    
     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_EnableCallinTone(bool Enable);

     [DllImport("./HSPA.dll")]
     public static extern ushort EWF_HSPA_QueryCallinToneStatus();

     [DllImport("./HSPA.dll")]
     public static extern ushort EWF_HSPA_CallinDetection();

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_InitVoiceCall(string PhoneNumber);

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_SetAutoAnswer();

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_SetDisplayCallOutNumber();

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_PlayToneA();

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_StopToneA();

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_PlayToneF();

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_StopToneF();

     [DllImport("./HSPA.dll")]
     public static extern ushort EWF_HSPA_GetDisconnctStatus();

     [DllImport("./HSPA.dll")]
     public static extern ushort EWF_HSPA_GetCSEvent();

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_SingletonRingTone();

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_StopRingTone();

     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_StopCall();

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_SetMicVol(ushort Volume);

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_SetMicMute(bool bMute);

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_SetSpeakerVol(ushort Volume);

     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_SetSpeakerMute(bool bMute);
     
     [DllImport("./HSPA.dll")]
     public static extern bool EWF_HSPA_QueryOperatorName(byte[] buf, ushort Length);

     /// <summary>
     /// Used by the retry path in ctlMain.ShowConnectionSpeed before EWF_HSPA_Init is called again.
     /// </summary>
     [DllImport("./HSPA.dll")]
     public static extern uint EWF_HSPA_CloseComPort();

     /// <summary>
     /// ctlMain reads this after the PIN dialog returns OK and makes no unlock call while it is
     /// empty.
     /// </summary>
     public static string PinCode = "";
}
