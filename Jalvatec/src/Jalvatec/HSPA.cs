/*
 * Declares P/Invoke entry points into two native libraries under a Plugins\Jalvatec folder:
 * ATPoor.dll for module, SIM, PIN, call, signal and cell queries, and DialUp.dll for creating and
 * managing a dial-up entry. No managed code sits between the caller and the native functions, so
 * argument checks, buffer lengths and the meaning of each return code are left to callers and the
 * native side. Many imports take raw byte pointers, so callers need an unsafe context and must pin
 * their buffers for the length of each call.
 */
using System;
using System.Runtime.InteropServices;

namespace Jalvatec
{
    public static class HSPA
    {

        /// <summary>
        /// Static and public, so one value is shared by every part of the process that reads or
        /// writes HSPA.PinCode; it starts as an empty string rather than null.
        /// </summary>
        public static string PinCode = "";
        #region "Unicom library"

        /// <summary>
        /// Each library path begins with a backslash and no drive, so Windows resolves it from the
        /// root of the current drive, not from the application folder; the library is loaded on the
        /// first call to any of its imports, and a missing file surfaces at that point as a
        /// DllNotFoundException.
        /// </summary>
        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_Init")]
        public static extern int EWF_HSPA_Init();
        /// <summary>
        /// Unlike the Get calls, SetAPN passes only a pointer with no length, so nothing passed to
        /// the native function bounds the buffer it reads.
        /// </summary>
        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_SetAPN")]
        public static extern unsafe int EWF_HSPA_SetAPN(byte* APN);

        /// <summary>
        /// In each pointer-and-size pair the caller pins a byte array, for example with fixed, and
        /// passes that array's length; the bytes come back raw, so turning them into a string and
        /// choosing the encoding is left to the caller.
        /// </summary>
        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_GetAPN")]
        public static extern unsafe int EWF_HSPA_GetAPN(byte* APN, Int32 size);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_GetDialUpPhoneNumber")]
        public static extern unsafe int EWF_HSPA_GetDialUpPhoneNumber(byte* PhoneNumber, Int32 size);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_GetDialUpName")]
        public static extern unsafe int EWF_HSPA_GetDialUpName(byte* Name, int size);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_GetDialUpPassWord")]
        public static extern unsafe int EWF_HSPA_GetDialUpPassWord(byte* PassWord, int size);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_SetGenerationMode")]
        public static extern int EWF_HSPA_SetGenerationMode(int mode);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_QueryGenerationMode")]
        public static extern int EWF_HSPA_QueryGenerationMode();

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_QueryModule")]
        public static extern int EWF_HSPA_QueryModule();

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_QueryFWVersion")]
        public static extern unsafe int EWF_HSPA_QueryFWVersion(byte* FWVersion, int size);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_QueryIMSI")]
        public static extern unsafe int EWF_HSPA_QueryIMSI(byte* IMSI, Int32 Size);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_CloseComPort")]
        public static extern int EWF_HSPA_CloseComPort();

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_SetUSTSMode")]
        public static extern int EWF_HSPA_SetUSTSMode(int Mode);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_QueryUSTSEvent")]
        public static extern int EWF_HSPA_QueryUSTSEvent();

        /// <summary>
        /// Returns void, so the caller gets no success or failure result from this call; both
        /// arguments are single bytes.
        /// </summary>
        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_SetGPSMode")]
        public static extern void EWF_HSPA_SetGPSMode(byte ConnectStatus, byte SetGPSMode);


        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_Call")]
        public static extern unsafe int EWF_HSPA_Call(byte* phone, int size);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_CallExtension")]
        public static extern unsafe int EWF_HSPA_CallExtension(byte* phone, int size);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_Call_Status")]
        public static extern int EWF_HSPA_Call_Status();

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_Call_HangUp")]
        public static extern void EWF_HSPA_Call_HangUp();

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_SetDisplayCallInNumber")]
        public static extern void EWF_HSPA_SetDisplayCallInNumber();

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_GetCallInNumber")]
        public static extern unsafe int EWF_HSPA_GetCallInNumber(byte* phoneNumber, int size);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_GetOperatorName")]
        public static extern unsafe int EWF_HSPA_GetOperatorName(byte* Operator, int size);


        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_QueryCurrentMode")]
        public static extern int EWF_HSPA_QueryCurrentMode();

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_GetSignalQuality")]
        public static extern int EWF_HSPA_GetSignalQuality();

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_QueryField")]
        public static extern int EWF_HSPA_QueryField();

        /// <summary>
        /// Field is passed by reference, so the caller's SBaseStation reflects whatever the native
        /// call writes into it; Count is passed by value alongside it.
        /// </summary>
        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_GetFieldData")]
        public static extern void EWF_HSPA_GetFieldData(int Count, ref SBaseStation Field);

        /// <summary>
        /// Returns a 16-bit unsigned status rather than the int used by most calls here.
        /// </summary>
        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_GetPinStatus")]
        public static extern ushort EWF_HSPA_GetPinStatus();

        /// <summary>
        /// With no MarshalAs attribute, the bool result is marshalled as a 4-byte Win32 BOOL, so
        /// any nonzero native value becomes true; the PIN buffer is passed without a length.
        /// </summary>
        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_UnLockPin")]
        public static extern unsafe bool EWF_HSPA_UnLockPin(byte* SetPinCode);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_EnablePin")]
        public static extern unsafe bool EWF_HSPA_EnablePin(byte* SetPinCode);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_DisablePin")]
        public static extern unsafe bool EWF_HSPA_DisablePin(byte* SetPinCode);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_QueryPinStatus")]
        public static extern bool EWF_HSPA_QueryPinStatus();

        /// <summary>
        /// Takes three separate PIN buffers and no sizes for any of them.
        /// </summary>
        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_ChangePinCode")]
        public static extern unsafe int EWF_HSPA_ChangePinCode(byte* pin0, byte* pin1, byte* pin2);

        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_InitSIM")]
        public static extern int EWF_HSPA_InitSIM();

        /// <summary>
        /// All four counters are ref, so callers must supply variables that the native call can
        /// overwrite; the method itself returns nothing.
        /// </summary>
        [DllImport("\\Plugins\\Jalvatec\\ATPoor.dll", EntryPoint = "EWF_HSPA_GetPinRemaining")]
        public static extern void EWF_HSPA_GetPinRemaining(ref ushort pin1Remaining, ref ushort pin2Remaining, ref ushort pukRemaining, ref ushort puk2Remaining);



        /// <summary>
        /// The DialUp.dll imports take managed strings; no CharSet is set, so the default string
        /// marshalling applies and each string is passed as a null-terminated copy.
        /// </summary>
        [DllImport("\\Plugins\\Jalvatec\\DialUp.dll", EntryPoint = "EWF_HSPA_DialUpConnect")]
        public static extern UInt32 EWF_HSPA_DialUpConnect(string entry_name, string phone_number, string user_name, string password, string domain);
        [DllImport("\\Plugins\\Jalvatec\\DialUp.dll", EntryPoint = "EWF_HSPA_DialUpDisconnect")]
        public static extern UInt32 EWF_HSPA_DialUpDisconnect();
        [DllImport("\\Plugins\\Jalvatec\\DialUp.dll", EntryPoint = "EWF_HSPA_CreateGPRSEntry")]
        public static extern UInt32 EWF_HSPA_CreateGPRSEntry(string entry_name, string phone_number);
        /// <summary>
        /// RX, TX and TimeDuration are ref, so all three are read back from the native call along
        /// with the UInt32 result.
        /// </summary>
        [DllImport("\\Plugins\\Jalvatec\\DialUp.dll", EntryPoint = "EWF_HSPA_DialUpStatus")]
        public static extern UInt32 EWF_HSPA_DialUpStatus(ref UInt32 RX, ref UInt32 TX, ref UInt32 TimeDuration);
        #endregion
    }
}
