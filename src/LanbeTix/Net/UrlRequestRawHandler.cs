/*
 * Holds the status of one raw URL request: a request state, an error code, a state for the HM
 * handling step, the response bytes and the Unity WWW object. Every field is public, and nothing
 * in this class changes them, so other code sets them and then reads them back through the query
 * methods.
 */
using LanbeTix;
using UnityEngine;
using System.Security.Cryptography;

namespace LanbeTix.Net
{
    public class UrlRequestRawHandler
    {
        public enum State
        {
            INIT,
            REQUEST,
            END,
        }

        public enum Error
        {
            NONE,
            CANT_REQUEST,
            REQUEST_ERROR,
        }

        public enum HM_State
        {
            WAIT,
            PROC,
            OK,
            FATAL, //エラーHM処理などに失敗
            RESEND,
        }


        public State state_;
        public Error error_;
        public HM_State hm_state_;

        public byte[] data_;

        public WWW www_;

        public UrlRequestRawHandler()
        {

        }

        /// <summary>
        /// True only once state_ is END, whatever error_ holds; callers check HasError separately
        /// to tell success from failure.
        /// </summary>
        public bool IsDone()
        {
            return state_ == State.END;
        }
        public bool HasError()
        {
            return error_ != Error.NONE;
        }

        public Error GetError()
        {
            return error_;
        }

        // ハンドリングシーケンス

        public bool IsHmOK()
        {
            return hm_state_ == HM_State.OK;
        }

        public bool IsHmFatal()
        {
            return hm_state_ == HM_State.FATAL;
        }
    }
}
