using System;
using System.Collections.Generic;
using CALVAVO.Model.Element;
using CALVAVO.Model.Rules;

namespace CALVAVO.Model
{
	/// <summary>
	/// Holds the Response time information for 1 element into a safety output module.
	/// </summary>
	public class ResponseTime
	{
		private readonly Base _InputElement;
		private readonly TimeSpan _MinimumTime;
		private readonly TimeSpan _MaximumTime;
		private readonly bool _IsExempt;

		public ResponseTime(Base inputElement, TimeSpan minimumTime, TimeSpan maximumTime, bool isExempt)
		{
			if (inputElement == null)
				throw new ArgumentNullException("inputElement");
			_InputElement = inputElement;
			_MinimumTime = minimumTime;
			_MaximumTime = maximumTime;
			_IsExempt = isExempt;
		}

		public Base InputElement
		{
			get { return _InputElement; }
		}

		public TimeSpan MinimumTime
		{
			get { return _MinimumTime; }
		}

		public TimeSpan MaximumTime
		{
			get { return _MaximumTime; }
		}

		public bool IsExempt
		{
			get { return _IsExempt; }
		}

		public bool IsViaSafetyOutput
		{
			get
			{
				return (_InputElement is SafetyOutput);
			}
		}
        /// <summary>
        /// Function blocks always count as safe; other inputs are safe only when their circuit
        /// passes the Case_NNNN check as VALID.
        /// </summary>
        public bool IsCircuitSafe
        {
            get
            {
                if ((_InputElement is Element.FunctionBlock) || ResponseTimes.Case_NNNN_IsCircuitValid(_InputElement.Properties.Circuit) == RulingType.VALID)
                    return true;
                return false;
            }
        }
    }

	/// <summary>
	/// Holds a set of response times for specific safety output module, 1 ResponseTime 
	/// object per input element (Input, FunctionBlock, or SafetyOutput).
	/// </summary>
	public class ResponseTimeSet
	{
		private readonly SafetyOutput _SafetyOutput;
		private readonly List<ResponseTime> _ResponseTimes = new List<ResponseTime>( );

		/// <summary>
		/// Initializes a new instance of the <see cref="ResponseTimeSet"/> class.
		/// </summary>
		/// <param name="safetyOutput">
		/// A <see cref="SafetyOutput"/>.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="safetyOutput"/> is null.
		/// </exception>
		public ResponseTimeSet( SafetyOutput safetyOutput )
		{
			if (safetyOutput == null)
			    throw new ArgumentNullException("safetyOutput");
			_SafetyOutput = safetyOutput;
		}


		/// <summary>
		/// Duplicates are not checked, so adding the same input element twice yields two entries.
		/// </summary>
		public void AddResponseTime(Base inputElement, TimeSpan min, TimeSpan max, bool exempt )
		{
			var responseTime = new ResponseTime( inputElement, min, max, exempt );
			_ResponseTimes.Add( responseTime );
		}

		public SafetyOutput SafetyOutput
		{
			get
			{
				return _SafetyOutput;
			}
		}

		/// <summary>
		/// Returns the live list, so callers can add or remove entries without going through
		/// AddResponseTime.
		/// </summary>
		public List<ResponseTime> ResponseTimes
		{
			get
			{
				return _ResponseTimes;
			}
		}
	}
}
