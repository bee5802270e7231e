/*
 * Writes a configuration block, and optionally a notes block, to a controller as a chain of
 * commands driven by command-completion callbacks. SetConfiguation and SetNotes copy the data into
 * fixed buffers and fill in the header commands with CRC, size and page count. StartService then
 * sends the configuration header. Each successful completion in OnCommandCompleted moves _State on
 * and sends the next message: configuration pages, then the notes header and notes pages when
 * NotesSize is above zero, then status polls until the notes write reports done. A failed send,
 * failed completion or timeout stops the service and raises the finished event, and both blocks
 * report progress on one shared byte counter.
 */
namespace CALVAVO.Model.Services
{
	using System;
	using CALVAVO.GaldeNo;

	public class ConfigWriteToControllerService : ControllerServiceWithProgress
	{
		/// <summary>
		/// Upper bounds accepted by SetConfiguation and SetNotes; they also size the two copy
		/// buffers, so raising them enlarges those arrays.
		/// </summary>
		public static readonly uint MAXIMUM_CONFIGURATION_SIZE = 16000;
		public static readonly uint MAXIMUM_NOTES_SIZE         = 16000;

		/// <summary>
		/// The delay is slept on the calling thread before every send, including the sends made
		/// from completion callbacks.
		/// </summary>
		public static readonly int PRE_MESSAGE_WRITE_DELAY_MSEC = 10;	// delay before sending each calvaVo messages
		/// <summary>
		/// Counting the first poll, at most 16 CSQ messages go out: the counter reaches 16 on the
		/// 16th unsuccessful reply, which exceeds this limit and fails the service.
		/// </summary>
		public static readonly int MAX_NUM_CSQ_RETRIES = 15;			// if not completed after this many CSQ messages, fail out

		
		/// <summary>
		/// Names the command last sent, so the switch in OnCommandCompleted knows which reply it is
		/// handling and what to send next.
		/// </summary>
		public enum StateType
		{
			WRITING_NOTES_INFORMATION,
			WRITING_NOTES_PAGES,
			WRITING_CONFIGURATION_INFORMATION,
			WRITING_CONFIGURATION_PAGES,
			WAITING_NOTES_FINISH,
		}

		/// <summary>
		/// Configuration header; its CRC, size and page count also act as the stored configuration
		/// state read by StartService, the page loop and the public properties.
		/// </summary>
		private CommandWDC               _WDCCommand  = new CommandWDC();
		private CommandWDA               _WDACommand = new CommandWDA();

		/// <summary>
		/// Notes header; the notes phase runs only when its NotesSize is above zero.
		/// </summary>
		private CommandWNC               _WNCCommand  = new CommandWNC();
		private CommandWNT               _WNTCommand   = new CommandWNT();

		/// <summary>
		/// Status query sent after the last notes page when that page's reply has not yet shown the
		/// write as completed.
		/// </summary>
		private CommandCSQ               _CSQCommand = new CommandCSQ();

		private byte[]                   _ConfigurationBuffer = new byte[MAXIMUM_CONFIGURATION_SIZE];
		private byte[]                   _NotesBuffer         = new byte[MAXIMUM_NOTES_SIZE];

		/// <summary>
		/// Buffer offsets of the next page to send for each block; each is reset to 0 when its page
		/// phase begins.
		/// </summary>
		private uint                     _TotalConfigurationBytesWritten = 0;
		private uint                     _TotalNotesBytesWritten = 0;
		/// <summary>
		/// Reset in StartService and summed over both phases; the progress total it is reported
		/// against is ConfigurationSize + NotesSize.
		/// </summary>
		private uint                     _TotalBytesWritten = 0;   // total config + notes because GUI transfer dialog is putting both of them on one shared progress bar.

		private StateType                _State = StateType.WRITING_CONFIGURATION_INFORMATION;

		private int                      _numCsqCalled = 0;	// store the number of CSQ calls so that we can fail out if too many attempts with no success

		public ConfigWriteToControllerService() : base ( ServiceType.CONFIGURATION_TO_CONTROLLER )
		{ }

		/// <summary>
		/// Must be called while the service is stopped; configurationBuffer must hold at least
		/// configurationBufferSize bytes, of which only that many are copied.
		/// </summary>
		public void SetConfiguation( uint configurationCRC, byte[] configurationBuffer, uint configurationBufferSize)
		{
			if ( configurationBuffer == null )
			{
				throw new System.ArgumentNullException( "configurationBuffer" );
			}
			// A uint can't be negative, so this rejects only 0 and sizes over the buffer limit.
			if ( configurationBufferSize <= 0 || configurationBufferSize > MAXIMUM_CONFIGURATION_SIZE )
			{
				throw new System.ArgumentOutOfRangeException( "configurationBufferSize" );
			}
			if ( IsServiceRunning == true )
			{
				throw new System.Exception( "Attempt to set configuration when running" );
			}

			_WDCCommand.CRC = configurationCRC;
			_WDCCommand.ConfigurationSize = configurationBufferSize;

			// Page count is size divided by page size, rounded up: with a page size of 256, 1000
			// bytes give 3 full pages plus a 232-byte remainder, so 4 pages.
			_WDCCommand.ConfigurationPageCount = System.Convert.ToUInt16( configurationBufferSize / CommandWDA.MAXIMUM_DATA_PAGE_SIZE );
			if ( configurationBufferSize % CommandWDA.MAXIMUM_DATA_PAGE_SIZE > 0 )
			{
				_WDCCommand.ConfigurationPageCount += 1;
			}

			for ( int i = 0; i < configurationBufferSize; ++i )
			{
				_ConfigurationBuffer[ i ] = configurationBuffer[ i ];
			}
		}

		/// <summary>
		/// Same checks and page arithmetic as SetConfiguation, applied to the notes block and its
		/// page size.
		/// </summary>
		public void SetNotes( uint notesCRC, byte[] notesBuffer, uint notesBufferSize )
		{
			if ( notesBuffer == null )
			{
				throw new System.ArgumentNullException( "notesBuffer" );
			}
			if ( notesBufferSize <= 0 || notesBufferSize > MAXIMUM_NOTES_SIZE )
			{
				throw new System.ArgumentOutOfRangeException( "notesBufferSize" );
			}
			if ( IsServiceRunning == true )
			{
				throw new System.Exception( "Attempt to set notes when running" );
			}

			_WNCCommand.CRC = notesCRC;
			_WNCCommand.NotesSize = notesBufferSize;

			_WNCCommand.NotesPageCount = System.Convert.ToUInt16( notesBufferSize / CommandWNT.MAXIMUM_DATA_PAGE_SIZE );
			if ( notesBufferSize % CommandWNT.MAXIMUM_DATA_PAGE_SIZE > 0 )
			{
				_WNCCommand.NotesPageCount += 1;
			}

			for ( int i = 0; i < notesBufferSize; ++i )
			{
				_NotesBuffer[ i ] = notesBuffer[ i ];
			}
		}

		/// <summary>
		/// Requires SetConfiguation first; base.StartService hooks the client's events before the
		/// header is sent, so the header's completion reaches OnCommandCompleted.
		/// </summary>
		public override ResultCode StartService( Client clientInstance )
		{
			if ( _WDCCommand.ConfigurationSize <= 0 )
			{
				throw new System.Exception( "Attempt to start the service without assigning a configuration" );
			}

			FireEvent_ServiceTaskinfo( ServiceType.CONFIGURATION_TO_CONTROLLER, ServiceSubTaskType.CONNECTING_TO_CONTROLLER );      // for GUI display

			ResultCode resultCode = base.StartService( clientInstance );

			if ( resultCode != ResultCode.Success )
			{
				return resultCode;
			}

			// Only the shared counter is reset here; the per-block offsets are reset when each
			// page phase starts.
			_TotalBytesWritten = 0;

			resultCode = StartWritingConfigurationInformation();
			return resultCode;

		}

		/// <summary>
		/// Sends the WDC header; on a send failure it stops the service itself and still returns
		/// the failed code to StartService's caller.
		/// </summary>
		private ResultCode StartWritingConfigurationInformation()
		{
			// State is set before sending so a reply to this command is handled as the header
			// step.
			_State = StateType.WRITING_CONFIGURATION_INFORMATION;

			FireEvent_ServiceTaskinfo( ServiceType.CONFIGURATION_TO_CONTROLLER, ServiceSubTaskType.CONFIGURATION_INFO_TO_CONTROLLER );      // for GUI display

			System.Threading.Thread.Sleep( PRE_MESSAGE_WRITE_DELAY_MSEC );

			ResultCode resultCode = SendServiceCommand( _WDCCommand );

			if ( resultCode != ResultCode.Success )
			{
				StopService( ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, this.PendingCommand );
				FireEvent_ServiceFinished();
			}
			return resultCode;
		}

		/// <summary>
		/// Sends page 0: a full page when the configuration is at least one page long, otherwise
		/// the whole configuration as one short page.
		/// </summary>
		private void StartWritingConfigurationPages()
		{ 		
			_State = StateType.WRITING_CONFIGURATION_PAGES;

			_TotalConfigurationBytesWritten = 0;

			if ( _WDCCommand.ConfigurationSize >= CommandWDA.MAXIMUM_DATA_PAGE_SIZE )
			{
				_WDACommand.SetPageData( 0, _ConfigurationBuffer, 0, CommandWDA.MAXIMUM_DATA_PAGE_SIZE );
			}
			else
			{
				_WDACommand.SetPageData( 0, _ConfigurationBuffer, 0, System.Convert.ToUInt16( _WDCCommand.ConfigurationSize ) );
			}

			FireEvent_ServiceTaskinfo( ServiceType.CONFIGURATION_TO_CONTROLLER, ServiceSubTaskType.CONFIGURATION_DATA_TO_CONTROLLER );      // for GUI display

			System.Threading.Thread.Sleep( PRE_MESSAGE_WRITE_DELAY_MSEC );

			ResultCode resultCode = SendServiceCommand( _WDACommand );

			if ( resultCode != ResultCode.Success )
			{
				StopService( ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, this.PendingCommand );
				FireEvent_ServiceFinished();
			}
		}

		/// <summary>
		/// Sends page TargetPageNumber + 1 from offset _TotalConfigurationBytesWritten, sized to
		/// the remaining bytes capped at one page; OnCommandCompleted must already have added the
		/// previous page's size to that offset. With 1000 bytes and 256-byte pages, the last page
		/// is page 3 at offset 768 with 232 bytes.
		/// </summary>
		private void ContinueWritingConfigurationPages()
		{
			ushort nextPageNumber = System.Convert.ToUInt16(_WDACommand.TargetPageNumber + 1);
			ushort nextPageDataSize = System.Convert.ToUInt16( this._WDCCommand.ConfigurationSize - _TotalConfigurationBytesWritten );

			if ( nextPageDataSize > CommandWDA.MAXIMUM_DATA_PAGE_SIZE )
			{
				nextPageDataSize = CommandWDA.MAXIMUM_DATA_PAGE_SIZE;
			}

			_WDACommand.SetPageData( nextPageNumber, 
				                     _ConfigurationBuffer, _TotalConfigurationBytesWritten, 
									 nextPageDataSize );

			System.Threading.Thread.Sleep( PRE_MESSAGE_WRITE_DELAY_MSEC );       // a short delay between messages

			ResultCode resultCode = SendServiceCommand( _WDACommand );

			if ( resultCode != ResultCode.Success )
			{
				StopService( ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, this.PendingCommand );
				FireEvent_ServiceFinished();
			}
		}

		/// <summary>
		/// Counterpart of StartWritingConfigurationInformation for the notes header; reached from
		/// OnCommandCompleted after the last configuration page.
		/// </summary>
		private ResultCode StartWritingNotesInformation()
		{
			_State = StateType.WRITING_NOTES_INFORMATION;

			FireEvent_ServiceTaskinfo( ServiceType.CONFIGURATION_TO_CONTROLLER, ServiceSubTaskType.NOTES_INFO_TO_CONTROLLER );      // for GUI display

			System.Threading.Thread.Sleep( PRE_MESSAGE_WRITE_DELAY_MSEC );       // a short delay between messages

			ResultCode resultCode = SendServiceCommand( _WNCCommand );

			if ( resultCode != ResultCode.Success )
			{
				StopService( ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, this.PendingCommand );
				FireEvent_ServiceFinished();
			}

			return resultCode;
		}

		/// <summary>
		/// Counterpart of StartWritingConfigurationPages for the notes buffer, again starting at
		/// page 0.
		/// </summary>
		private void StartWritingNotesPages()
		{
			_State = StateType.WRITING_NOTES_PAGES;

			_TotalNotesBytesWritten = 0;

			if ( _WNCCommand.NotesSize >= CommandWNT.MAXIMUM_DATA_PAGE_SIZE )
			{
				_WNTCommand.SetPageData( 0, _NotesBuffer, 0, CommandWNT.MAXIMUM_DATA_PAGE_SIZE );
			}
			else
			{
				_WNTCommand.SetPageData( 0, _NotesBuffer, 0, System.Convert.ToUInt16( _WNCCommand.NotesSize ) );
			}

			FireEvent_ServiceTaskinfo( ServiceType.CONFIGURATION_TO_CONTROLLER, ServiceSubTaskType.NOTES_DATA_TO_CONTROLLER );      // for GUI display

			System.Threading.Thread.Sleep( PRE_MESSAGE_WRITE_DELAY_MSEC );       // a short delay between messages

			ResultCode resultCode = SendServiceCommand( _WNTCommand );

			if ( resultCode != ResultCode.Success )
			{
				StopService( ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, this.PendingCommand );
				FireEvent_ServiceFinished();
			}
		}

		/// <summary>
		/// Counterpart of ContinueWritingConfigurationPages, using the notes offset and the notes
		/// page size.
		/// </summary>
		private void ContinueWritingNotesPages()
		{ 
			ushort nextPageNumber = System.Convert.ToUInt16(_WNTCommand.TargetPageNumber + 1 );
			ushort nextPageDataSize = System.Convert.ToUInt16( _WNCCommand.NotesSize - _TotalNotesBytesWritten );

			if (nextPageDataSize > CommandWNT.MAXIMUM_DATA_PAGE_SIZE )
			{
				nextPageDataSize = CommandWNT.MAXIMUM_DATA_PAGE_SIZE;
			}

			_WNTCommand.SetPageData( nextPageNumber, _NotesBuffer, _TotalNotesBytesWritten, nextPageDataSize );

			System.Threading.Thread.Sleep( PRE_MESSAGE_WRITE_DELAY_MSEC );      // a short delay between messages

			ResultCode resultCode = SendServiceCommand( _WNTCommand );

			if ( resultCode != ResultCode.Success )
			{
				StopService( ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, this.PendingCommand );
				FireEvent_ServiceFinished();
			}
		}

		/// <summary>
		/// Asks the controller about the command whose CommandID the notes-page command carries;
		/// each retry calls this again, re-marking the state and re-raising the task info.
		/// </summary>
		private void StartCheckingForCompletion()
		{
			_State = StateType.WAITING_NOTES_FINISH;

			byte id = this._WNTCommand.CommandID;
			_CSQCommand.SetCommandToCheck(id);

			FireEvent_ServiceTaskinfo( ServiceType.CONFIGURATION_TO_CONTROLLER, ServiceSubTaskType.NOTES_WRITE_WAIT_FOR_COMPLETION );   // for GUI display

			System.Threading.Thread.Sleep( PRE_MESSAGE_WRITE_DELAY_MSEC );   // a short delay between messages
			
			ResultCode resultCode = SendServiceCommand( _CSQCommand );

			if ( resultCode != ResultCode.Success )
			{
				StopService( ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, PendingCommand );
				FireEvent_ServiceFinished();
			}
		}

		/// <summary>
		/// A timeout at any step ends the whole write; no step is retried.
		/// </summary>
		protected override void OnCommandTimedOut()
		{
			StopService( ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.CommandTimeout, this.PendingCommand );
			FireEvent_ServiceFinished();
		}

		/// <summary>
		/// A failed completion ends the service before _State is looked at; otherwise the current
		/// step either sends the next command or ends the service.
		/// </summary>
		protected override void OnCommandCompleted( ResultCode resultCode )
		{
			if ( resultCode != ResultCode.Success )
			{
				StopService( ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, resultCode, this.PendingCommand );
				FireEvent_ServiceFinished();
				return;
			}

			switch ( _State )
			{
				
                    case StateType.WRITING_CONFIGURATION_INFORMATION:

                        StartWritingConfigurationPages();
                        break;


                    case StateType.WRITING_CONFIGURATION_PAGES:

                        // TargetPageDataSize is the size of the page just acknowledged, so offsets
                        // advance only after the controller confirms each page.
                        _TotalConfigurationBytesWritten += this._WDACommand.TargetPageDataSize;

                        _TotalBytesWritten += _WDACommand.TargetPageDataSize;

                        // Because the total includes NotesSize, when notes are present the
                        // configuration phase ends partway along the bar.
                        FireEvent_ServiceProgress(System.Convert.ToInt32(_TotalBytesWritten), System.Convert.ToInt32(this._WDCCommand.ConfigurationSize + this._WNCCommand.NotesSize)); // for GUI display

                        bool writingComplete = false;

                        // Pages are numbered from 0, so the page just sent was the last when its
                        // number plus one reaches the page count: with 4 pages, page 3 ends the
                        // phase.
                        if (_WDACommand.TargetPageNumber + 1 >= this._WDCCommand.ConfigurationPageCount)
                        {
                            writingComplete = true;
                        }

                        if (writingComplete)
                        {
                            // if there are notes, start writing them.
                            if (_WNCCommand.NotesSize > 0)
                            {
                                // The returned code is not checked here because
                                // StartWritingNotesInformation already stops the service on a send
                                // failure.
                                StartWritingNotesInformation();
                            }
                            else
                            {

                                StopService(ServiceCompletionType.FINISHED);
                                FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_TO_CONTROLLER, ServiceSubTaskType.FINISHED);
                                FireEvent_ServiceFinished();
                            }
                        }
                        else
                        {
                            ContinueWritingConfigurationPages();
                        }

                        break;


                    case StateType.WRITING_NOTES_INFORMATION:

                        StartWritingNotesPages();
                        break;


                    case StateType.WRITING_NOTES_PAGES:
                        _TotalNotesBytesWritten += _WNTCommand.TargetPageDataSize;

                        _TotalBytesWritten += _WNTCommand.TargetPageDataSize;

                        FireEvent_ServiceProgress(System.Convert.ToInt32(_TotalBytesWritten), System.Convert.ToInt32(this._WDCCommand.ConfigurationSize + this._WNCCommand.NotesSize)); // for GUI display

                        // Same last-page test as for configuration; after the last notes page, the
                        // page command's reply says whether the controller finished the write.
                        if (_WNTCommand.TargetPageNumber + 1 >= this._WNCCommand.NotesPageCount)
                        {
                            // 0 leads to polling with CSQ, 1 finishes the service, and a negative
                            // value fails it with a CRC error.
                            int completionStatus = _WNTCommand.IsWriteCompleted();

                            if (completionStatus == 0)
                            {
                                // Reset before the first poll so the retry limit counts polls of
                                // this write only.
                                _numCsqCalled = 0;
                                StartCheckingForCompletion();
                            }
                            else
                            {
                                if (completionStatus == 1)
                                {
                                    StopService(ServiceCompletionType.FINISHED);
                                    FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_TO_CONTROLLER, ServiceSubTaskType.FINISHED);
                                    FireEvent_ServiceFinished();
                                }
                                else
                                {
                                    if (completionStatus < 0)
                                    {
                                        StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR, ResultCode.CRCError, this.PendingCommand);
                                        FireEvent_ServiceFinished();
                                    }
                                }
                            }
                        }
                        else
                        {
                            ContinueWritingNotesPages();
                        }
                        break;


                    case StateType.WAITING_NOTES_FINISH:

                        // A success code of 0 from the status query means the notes write has
                        // completed.
                        if (_CSQCommand.GetSuccessCode() == 0)
                        {
                            StopService(ServiceCompletionType.FINISHED);
                            FireEvent_ServiceTaskinfo(ServiceType.CONFIGURATION_TO_CONTROLLER, ServiceSubTaskType.FINISHED);
                            FireEvent_ServiceFinished();
                        }
                        else
                        {
                            ++_numCsqCalled;

                            if (_numCsqCalled <= MAX_NUM_CSQ_RETRIES)
                            {
                                // Blocks the thread that delivered the completion; across 15
                                // retries this adds about 3.75 s of sleeping before the limit is
                                // hit.
                                System.Threading.Thread.Sleep(250);
                                StartCheckingForCompletion();
                            }
                            else
                            {
                                // Exhausting the polls is reported as an internal failure, not as
                                // a communication error.
                                StopService(ServiceCompletionType.FAILED_INTERNAL_ERROR, ResultCode.CSQFailedNoAttemptsSucceeded);
                                FireEvent_ServiceFinished();
                            }
                        }
                        break;
				

                    // Reachable only if _State holds a value outside the enum, since every
                    // declared state has a case.
                    default:
                        StopService(ServiceCompletionType.FAILED_SERVICE_INTERNAL_STATE, ResultCode.ConfigWriteFailedBadSequence);
                        FireEvent_ServiceFinished();
                        break;
            }
		}

		/// <summary>
		/// Read-only views of the header and page commands; the page-number properties give the
		/// page most recently set for sending.
		/// </summary>
		public uint ConfigurationSize
		{
			get
			{
				return _WDCCommand.ConfigurationSize;
			}
		}

		public ushort ConfigurationPageCount
		{
			get
			{
				return _WDCCommand.ConfigurationPageCount;
			}
		}

		public ushort ConfigurationTargetPageNumber
		{
			get
			{
				return _WDACommand.TargetPageNumber;
			}
		}


		public uint NotesSize
		{
			get
			{
				return _WNCCommand.NotesSize;
			}
		}

		public ushort NotesPageCount
		{
			get
			{
				return _WNCCommand.NotesPageCount;
			}
		}

		public ushort NotesTargetPageNumber
		{
			get
			{
				return _WNTCommand.TargetPageNumber;
			}

		}
		/// <summary>
		/// Shared configuration-plus-notes byte count, reset at each StartService.
		/// </summary>
		public uint TotalBytesWritten
		{
			get { return this._TotalBytesWritten; }
		}
	}
}
