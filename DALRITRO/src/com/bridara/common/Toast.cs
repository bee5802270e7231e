/*
 * Represents a timed message that callers build with makeText and hand to one process-wide
 * ToastManager through show. setToastManager must run before show; otherwise show only logs an
 * error and the toast goes nowhere. The remaining time starts at the duration, shrinks with
 * timeElapsed and is reset to the full duration by setProgress. The toast stays valid while that
 * remaining time is above zero, and close ends it at once.
 */
namespace com.bridara.common
{
    public class Toast
    {
        private const string TAG = "Toast";
        public const long LENGTH_SHORT = 3000L;
        public const long LENGTH_LONG = 7000L;

        /// <summary>
        /// Static, so all toasts share it; it stays null until setToastManager is called.
        /// </summary>
        private static ToastManager _manager = null;
        public static void setToastManager(ToastManager manager)
        {
            _manager = manager;
        }

        public readonly string mMsg;

        public enum MsgType { Info, Warn, Error };
        public readonly MsgType mMsgType;
        public readonly bool mCanClose;

        private readonly long mDuration = -1L;
        /// <summary>
        /// Counts down in the same units that timeElapsed subtracts; any value at or below zero
        /// makes isValid false.
        /// </summary>
        private long mRemains = -1L;

        public bool mNeedToUpdate = false;
        public bool mIsCancelable = true;
        bool mUseProgress = false;
        public int mMax;
        public int mCur;

        public bool mUseFileLink = false;
        public string mLinkText = null;
        public string mLinkFilePath = null;

        public static Toast makeText(string msg, long duration, MsgType msgType, bool canClose)
        {
            return new Toast(msg, duration, msgType, canClose);
        }

        private Toast(string msg, long duration, MsgType msgType, bool canClose)
        {
            mMsg = msg;
            mRemains = mDuration = duration;
            mMsgType = msgType;
            mCanClose = canClose;

            mNeedToUpdate = false;
            mUseProgress = false;
            mIsCancelable = true;
        }

        public void show()
        {
            if (_manager != null)
            {
                _manager.push_back(this);
            }
            else
            {
                Log.e(TAG, "Manager 가 초기화 되지 않았는데 호출되었습니다.!! msg = " + mMsg);
            }
        }

        public void setCancelable(bool cancelable)
        {
            mIsCancelable = cancelable;
        }

        public bool isValid
        {
            get
            {
                // For example, a duration of 3000 followed by two timeElapsed(1500) calls leaves
                // 0, which already counts as invalid.
                return (0 < mRemains);
            }
        }

        public void setProgress(int cur, int max)
        {
            mMax = max;
            mCur = cur;
            mRemains = mDuration; // 진척율이 업데이트 되었으므로 갱신한다.

            mNeedToUpdate = true;
            mUseProgress = true;
        }

        public void setFileLinkText(string text, string filepath)
        {
            mLinkText = text;
            mLinkFilePath = filepath;
            mUseFileLink = true;
        }

        public void timeElapsed(long millisecond)
        {
            // Locks on the instance so that the countdown and close do not run at the same time.
            lock (this)
            {
                mRemains -= millisecond;
            }
        }

        public void close()
        {
            lock (this)
            {
                // Setting -1 makes isValid false immediately, whatever time was left.
                mRemains = -1;
            }
        }

        public bool UseProgress
        {
            get
            {
                return mUseProgress;
            }
        }
    }
}
