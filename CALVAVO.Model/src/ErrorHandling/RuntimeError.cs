/*
 * Records runtime errors in one static, process-wide list and notifies subscribers about the first
 * recorded entry. Create builds an error from its location, code, details and the actions from
 * RecommendedActions.Determine. It appends the error to the list and calls
 * Scope.RuntimeErrors.IgnoreError.PulseHigh when the list already held an entry. Register calls
 * Create and then RegisterFirst, which raises the static Created event with entry 0 as the sender,
 * while Latch only records. Entries stay until ClearAllEntries, so later Registers keep reporting
 * the oldest error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using CALVAVO.Model.ScopeServer;

namespace CALVAVO.Model.ErrorHandling
{
  public class RuntimeError
  {
    public readonly ErrorLocationType ErrorLocation;

    public readonly ErrorCodeType ErrorCode;

    public readonly Exception ErrorException;

    public readonly String ErrorDetails;

    public readonly List<RecommendedActionType> RecommendedActions;

    /// <summary>
    /// For text details, a null argument becomes an empty string so ErrorDetails is never null, and
    /// ErrorException stays null. Copying into a List enumerates Determine's iterator, which is
    /// when its switch runs.
    /// </summary>
    private RuntimeError(ErrorLocationType errorLocation, ErrorCodeType errorCode, String errorDetails, System.Collections.Generic.IEnumerable<RecommendedActionType> recommendedActions)
    {
      ErrorLocation = errorLocation;

      ErrorCode = errorCode;

      ErrorException = null;

      RecommendedActions = new List<RecommendedActionType>(recommendedActions);

      if (errorDetails != null)
      {
        ErrorDetails = errorDetails;
      }
      else
      {
        ErrorDetails = "";
      }
    }

    /// <summary>
    /// For an exception, the details become its Message, or "(unknown)" when the exception is null.
    /// </summary>
    private RuntimeError(ErrorLocationType errorLocation, ErrorCodeType errorCode, Exception errorException, System.Collections.Generic.IEnumerable<RecommendedActionType> recommendedActions)
    {
      ErrorLocation = errorLocation;

      ErrorCode = errorCode;

      ErrorException = errorException;

      RecommendedActions = new List<RecommendedActionType>(recommendedActions);

      if (errorException != null)
      {
        ErrorDetails = errorException.Message;
      }
      else
      {
        ErrorDetails = "(unknown)";
      }
    }

    public bool IsActionable
    {
      get
      {
        return RecommendedActions != null;
      }
    }

    /// <summary>
    /// Joins the enum name with its underlying value from Convert.ToInt32, giving the form "NAME
    /// (n)".
    /// </summary>
    public String CompactDescription
    {
      get
      {
        return ErrorCode.ToString() + " (" + Convert.ToInt32(ErrorCode).ToString() + ")";
      }
    }

    /// <summary>
    /// Builds four parts separated by line breaks: the compact description, the location, the
    /// details, then a heading followed by one action name per line in Determine's order.
    /// </summary>
    public String DetailedDescription
    {
      get
      {
        String recommendedActions = "";
        if (RecommendedActions != null)
        {
          recommendedActions = "Recommended Actions: (Shown In Order Of Importance)";
          foreach (RecommendedActionType currentRecommendedAction in RecommendedActions)
          {
            recommendedActions += Environment.NewLine;
            recommendedActions += currentRecommendedAction.ToString();
          }
        }
        else
        {
          recommendedActions = "Recommended Actions: Call Northwind Support";
        }
        return CompactDescription + Environment.NewLine
             + ErrorLocation.ToString() + Environment.NewLine
             + ErrorDetails + Environment.NewLine
             + recommendedActions;
      }
    }

    /// <summary>
    /// Static, so a handler stays attached across every error. The sender is the RuntimeError
    /// reported, and the arguments are EventArgs.Empty.
    /// </summary>
    public static event EventHandler Created;

    #region Factory

    public static RuntimeError Create(ErrorLocationType errorLocation, ErrorCodeType errorCode, String details)
    {
      using(ScopeSentinel sentinel = new ScopeSentinel(Scope.RuntimeErrors.CreateError, true))
      {
        System.Collections.Generic.IEnumerable<RecommendedActionType> recommendedActions = CALVAVO.Model.ErrorHandling.RecommendedActions.Determine(errorCode);

        RuntimeError error = new RuntimeError(errorLocation, errorCode, details, recommendedActions);

        _RecordedErrors.Add(error);

        // A count above one means an earlier error was still recorded when this one was added.
        if(_RecordedErrors.Count > 1)
        {
          Scope.RuntimeErrors.IgnoreError.PulseHigh(1);
        }

        return error;
      }
    }

    public static RuntimeError Create(ErrorLocationType errorLocation, ErrorCodeType errorCode, Exception errorException)
    {
      using(ScopeSentinel sentinel = new ScopeSentinel(Scope.RuntimeErrors.CreateError, true))
      {
        System.Collections.Generic.IEnumerable<RecommendedActionType> recommendedActions = CALVAVO.Model.ErrorHandling.RecommendedActions.Determine(errorCode);

        RuntimeError error = new RuntimeError(errorLocation, errorCode, errorException, recommendedActions);

        _RecordedErrors.Add(error);

        if(_RecordedErrors.Count > 1)
        {
          Scope.RuntimeErrors.IgnoreError.PulseHigh(1);
        }

        return error;
      }
    }
    #endregion

    #region FileIOExceptionFactory

    /// <summary>
    /// Returns true only when it registered an error, and false when nothing was recorded. The
    /// first matching type test wins, and subclasses match too: FileNotFoundException goes through
    /// IOException, and ArgumentNullException goes through ArgumentException.
    /// </summary>
    public static bool HandleFileIOException(Exception ex)
    {
      if (ex is System.IO.IOException)
      {
        RuntimeError.Register(ErrorLocationType.FILE_IO, ErrorCodeType.E_SYSTEM_IO_EXCEPTION, ex.Message);
      }
      else if (ex is UnauthorizedAccessException)
      {
        RuntimeError.Register(ErrorLocationType.FILE_IO, ErrorCodeType.E_SYSTEM_IO_EXCEPTION, ex.Message);
      }
      else if (ex is System.IO.InvalidDataException)
      {
        RuntimeError.Register(ErrorLocationType.FILE_IO, ErrorCodeType.E_INVALID_FILE_FORMAT, ex.Message);
      }
      else if (ex is ArgumentException)
      {
        RuntimeError.Register(ErrorLocationType.FILE_IO, ErrorCodeType.E_INVALID_FILE_FORMAT, ex.Message);
      }
      else
      {
        return false;
      }
      return true;
    }

    #endregion

    /// <summary>
    /// Records the error without raising Created.
    /// </summary>
    public static void Latch(ErrorLocationType errorLocation, ErrorCodeType errorCode, String errorDetails)
    {
      Create(errorLocation, errorCode, errorDetails);
    }

    public static void Latch(ErrorLocationType errorLocation, ErrorCodeType errorCode, Exception errorException)
    {
      Create(errorLocation, errorCode, errorException);
    }

    /// <summary>
    /// RegisterFirst reports entry 0, so the event carries the error just created only when the
    /// list was empty beforehand.
    /// </summary>
    public static void Register(ErrorLocationType errorLocation, ErrorCodeType errorCode, String errorDetails)
    {
      Create(errorLocation, errorCode, errorDetails);
      RegisterFirst();
    }

    public static void Register(ErrorLocationType errorLocation, ErrorCodeType errorCode, Exception errorException)
    {
      Create(errorLocation, errorCode, errorException);
      RegisterFirst();
    }

    #region (Not to be ...)Registered

    public static void RegisterFirst()
    {
      using(ScopeSentinel outer = new ScopeSentinel(Scope.RuntimeErrors.RegisterFirst, true))
      {
        // With an empty list nothing is raised, and PulseHigh is called instead.
        if(_RecordedErrors.Count > 0)
        {
          // The handler is copied to a local first, so an unsubscribe between the null check and
          // the call cannot cause a null invocation.
          EventHandler errorCreatedHandler = Created;
          if(errorCreatedHandler != null)
          {
            using(ScopeSentinel inner = new ScopeSentinel(Scope.RuntimeErrors.FireEvent, true))
            {
              errorCreatedHandler(_RecordedErrors[0], EventArgs.Empty);
            }
          }
        }
        else
        {
          Scope.RuntimeErrors.IgnoreError.PulseHigh(5);
        }
      }
    }

    /// <summary>
    /// Emptying the list is what lets the next Register report its own error through Created.
    /// </summary>
    public static void ClearAllEntries()
    {
      using(ScopeSentinel sentinel = new ScopeSentinel(Scope.RuntimeErrors.ClearErrors, true))
      {
        _RecordedErrors.Clear();
      }
    }
    #endregion

    /// <summary>
    /// Holds errors in creation order and is shared by every call in the process.
    /// </summary>
    private static List<RuntimeError> _RecordedErrors = new List<RuntimeError>();

    /// <summary>
    /// Returns the live list, not a copy, so callers see and can change the same entries.
    /// </summary>
    public static List<RuntimeError> RecordedErrors
    {
      get
      {
        return _RecordedErrors;
      }
    }
  }
}
