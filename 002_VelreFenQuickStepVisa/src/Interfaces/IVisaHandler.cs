/*
 * Declares the contract for instrument sessions: OpenConnection passes an integer id out by ref,
 * and every other member takes that id, so opening must come first and CloseConnection last.
 * Results mostly come back as int returns plus ref outputs.
 */
using System;
namespace VelreFen.QuickStep.Visa.Interfaces {
    public interface IVisaHandler {
        int OpenConnection(string resource, ref int id, uint timeout = 2000u);
        int CloseConnection(int connectionId);
        int SetAttribute(int connectionId, uint name, ulong value);
        int GetAttribute(int connectionId, uint name, ref ulong value);
        int Write(int connectionId, string value);
        int WriteBinary(int connectionId, IntPtr value, int length);
        int Read(int connectionId, ref string value, int length);
        int Query(int connectionId, string write, ref string read, int length);
        void ResetStatus(int connectionId);
        int GetStatus(int connectionId);
        bool CheckOption(int connectionId, string option);
        /// <summary>
        /// Unlike Read, hands the data back as a pointer, while its size and the call's result come
        /// out through the ref parameters.
        /// </summary>
        IntPtr ReadBinary(int connectionId, ref int sizeData, ref int status);
        int ReadUntilBufferEmpty(int connectionId, ref string readStr);
        int SaveErrorQueue(int connectionId);
        int WriteAndWaitTillDone(int connectionId, string writeStr, int timeoutmSec, bool waitForever);
        void GetResource(int connectionId, ref string address);
        void GetSavedErrors(int connectionId, ref string buf, int bufsz);
    }
}
