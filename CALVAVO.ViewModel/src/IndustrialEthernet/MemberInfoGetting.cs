/*
 * Returns the name of the member that a lambda such as () => Foo refers to.
 */
using System;
using System.Linq.Expressions;
using GalaSoft.MvvmLight.Command;
using CALVAVO.Model.Element;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public static class MemberInfoGetting
    {
        public static string GetMemberName<T>(Expression<Func<T>> memberExpression)
        {
            // A body that is not a member access, such as a method call, throws
            // InvalidCastException here.
            MemberExpression expressionBody = (MemberExpression)memberExpression.Body;
            return expressionBody.Member.Name;
        }
    }
}
