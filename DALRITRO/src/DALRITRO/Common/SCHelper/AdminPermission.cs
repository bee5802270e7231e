using System;

namespace DALRITRO.Common.SCHelper
{
    /// <summary>
    /// Wraps a FunctionEnum bit set stored as a long. Some flags marked with NoRightValue have the
    /// opposite meaning: a set bit removes the right.
    /// </summary>
    public class AdminPermission
    {
        private FunctionEnum _adminPermission = FunctionEnum.None;
        
        public AdminPermission()
        {
            _adminPermission = FunctionEnum.None;
        }

        public AdminPermission(long adminPermission)
        {
            try
            {
                // Enum.ToObject does not check the bits, so unknown bits are kept; the catch only
                // covers conversion failures.
                _adminPermission = (FunctionEnum)Enum.ToObject(typeof(FunctionEnum), adminPermission);
            }
            catch
            {
                _adminPermission = FunctionEnum.None;
            }
        }

        /// <summary>
        /// Persist a long number
        /// </summary>
        public long PermissionValue
        {
            get 
            {
                return (long)_adminPermission;
            }
            set
            {
                //
                // Convert it back to a readable instance
                //
                try
                {
                    _adminPermission = (FunctionEnum)Enum.ToObject(typeof(FunctionEnum), value);
                }
                catch
                {
                    _adminPermission = FunctionEnum.None;
                }

            }
        }
        /// <summary>
        /// UI only
        /// </summary>
        public FunctionEnum Permission
        {
            get { return _adminPermission; }
            set { _adminPermission = value; }
        }

        public bool GetDisplayPermission(FunctionEnum func)
        {
            bool hasPerm = HasPermission(func);
            // For a NoRightValue flag a stored 1 means denied, so the result shown is inverted.
            bool noRight = EnumHelper.GetEnumNoRightValue(func);
            //
            // The truth is the opposite of the value in the database
            // If noRight, always opposite of hasPerm
            //
            if (noRight)
                return !hasPerm;

            return hasPerm;
        }

        public bool HasPermission(FunctionEnum func)
        {
            // A flag combining several bits counts only when all of them are set.
            // FunctionEnum.None, if it is 0, always returns true.
            return (_adminPermission & func) == func;
        }

        /// <summary>
        /// NOTE: func1 is always stored in the database or the returned number. Use
        /// this function when needs to return the new number for UI
        /// </summary>
        /// <param name="func1">Original Number</param>
        /// <param name="func2">New Number</param>
        /// <returns>What need to return</returns>
        public static FunctionEnum AddPermission(FunctionEnum func1, FunctionEnum func2)
        {
            return (func1 | func2);
        }

        /// <summary>
        /// Update the permission
        /// </summary>
        /// <param name="func"></param>
        public void AddPermission(FunctionEnum func)
        {
            //
            // Ok, this function is getting even more complicated.
            // Believe it or not, we now need to persist the inverted value of
            // the permission directly in the database since the return value
            // is also persisted as an int directly in the database although
            // in this case it is still not a true indicator of the permission
            // granted. --REGRESSION ALERT--
            // 
            // In simpler words:
            // The permission value (including the Read-Only permission) are
            // by default denied (the value is 0x00). However, true for Read-Only
            // permission, and it needs to be stored as 1, and false for Control
            // permissions, and it needs to be stored as 0.
            //
            bool noRight = EnumHelper.GetEnumNoRightValue(func);

            // Granting a NoRightValue flag clears its bit, because for such flags a set bit means
            // the right is withheld.
            if (noRight)
            {
                RemoveRealPermission(func);
            }
            else
            {
                AddRealPermission(func);
            }
        }


        public void RemovePermission(FunctionEnum func)
        {
            //
            // Ok, this function is getting even more complicated.
            // Believe it or not, we now need to persist the inverted value of
            // the permission directly in the database since the return value
            // is also persisted as an int directly in the database although
            // in this case it is still not a true indicator of the permission
            // granted. --REGRESSION ALERT--
            // 
            // In simpler words:
            // The permission value (including the Read-Only permission) are
            // by default denied (the value is 0x00). However, true for Read-Only
            // permission, and it needs to be stored as 1, and false for Control
            // permissions, and it needs to be stored as 0.
            //
            bool noRight = EnumHelper.GetEnumNoRightValue(func);
           
            // The mirror of AddPermission: removing a NoRightValue flag sets its bit.
            if (!noRight)
            {
                RemoveRealPermission(func);
            }
            else
            {
                AddRealPermission(func);
            }
        }

        private void AddRealPermission(FunctionEnum func)
        {
            _adminPermission |= func;
        }

        private void RemoveRealPermission(FunctionEnum func)
        {
            _adminPermission &= ~func;
        }
    }
}
