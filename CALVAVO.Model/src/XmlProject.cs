using System;
using System.IO;

using log4net;

using CALVAVO.Model.Interfaces;

namespace CALVAVO.Model
{
	/// <summary>
	/// XmlProject holds a project stored as an XML stream.
	/// </summary>
	/// <remarks>
	/// <p>
	/// This class is a light-weight proxy for the Project class.  When instantiated 
	/// and created with a Project object, an IXMLConfigurationWriter is used to 
	/// serialized it to an MemoryStream containing only the xml for the project.  
	/// There is no XmlDocument, XmlNodes, or Project stored on the class -- just the 
	/// memory stream.  The original project object may be destroyed.  If the Project
	/// is needed later, an IXMLConfigurationReader is supplied to convert the XML
	/// stream back to a new project instance.  It is the responsibility of the owner 
	/// of this object to call Project.Close().
	/// </p>
	/// </remarks>
	public class XmlProject
	{
		//----
		//Private Data Members:
		//----
		
		/// <summary>
		/// The stream containing the XML for the project.
		/// </summary>
		private readonly MemoryStream _stream;


				
		
		
		public class XmlProjectParsingException : ArgumentException
		{
			public XmlProjectParsingException( Exception innerException )
			: base( "ProjectParsingException", innerException )
			{
			}
		}

		public class XmlProjectDocumentVersionOutOfRangeException : XmlProjectParsingException
		{
			public XmlProjectDocumentVersionOutOfRangeException( )
			: base( null )
			{
			}
		}

		public class UnsupportedFeatureException : Exception
		{
			public UnsupportedFeatureException()
			{
			}
		}

		public class XmlProjectWritingException : ArgumentException
		{
			public XmlProjectWritingException( Exception innerException )
			: base( "ProjectWritingException", innerException )
			{
			}
		}
	    
		/// <summary>
		/// Initializes a new instance of the <see cref="XmlProject"/> class storing a 
		/// project passed as a parameter.  The XML document is created with the 
		/// supplied XML configuration writer.
		/// </summary>
		/// <param name="project">
		/// The project to save as XML.
		/// </param>
		/// <param name="xmlConfigurationWriter">
		/// An <see cref="IXMLConfigurationWriter"/> to write to an XML stream.
		/// </param>
		public XmlProject( Project project, IXMLConfigurationWriter xmlConfigurationWriter )
		{
            try
            {
				// The writer's stream is kept as is; every reader below rewinds it before use, so
				// its position after writing does not matter.
				_stream = xmlConfigurationWriter.WriteToStream(project);

                //check if we have blown out our buffer. The file size shouldn't even come close to this.
			    if (_stream.Length > Constants.MAXIMUM_XML_BUFFER_SIZE)
			    {
			        // Thrown inside the try so it reaches callers wrapped as an
			        // XmlProjectWritingException, like any failure of the writer.
			        throw new Exception ("Internal error converting project to XML Stream");
			    }
            }
            catch (Exception ex)
            {
                // Every failure, including a null writer or project, surfaces as
                // XmlProjectWritingException with the cause as inner exception.
                throw new XmlProjectWritingException(ex);
            }			
		}

	    /// <summary>
		/// Initializes a new instance of the <see cref="XmlProject"/> class, storing
		/// a document in an XML file.
		/// </summary>
		/// <param name="fileInfo">
		/// The xml file containing the project.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="fileInfo"/> is null.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <paramref name="fileInfo"/> does not represent an existing file.
		/// </exception>
		public XmlProject( FileInfo fileInfo )
		{
			if( fileInfo == null )
			{
				throw new ArgumentNullException( "fileInfo" );
			}

			if(!fileInfo.Exists)
			{
				throw new ArgumentException( string.Format( "file {0} does not exist", fileInfo.FullName ) );
			}

			// The whole file is buffered in memory and the file handle is released at once, so the
			// file can change or be deleted afterwards without affecting this object.
			using(var fileStream = fileInfo.OpenRead())
			{
				_stream = new MemoryStream();
				fileStream.CopyTo( _stream );
			}
		}
			

		/// <summary>
		/// Initializes a new instance of the <see cref="XmlProject"/> class.
		/// </summary>
		/// <param name="stream">
		/// A <see cref="Stream"/> containing the project's XML document.
		/// </param>
		public XmlProject( Stream stream )
		{
			_stream = new MemoryStream();
			// Copies from the caller's current position onward; the caller's stream is not rewound
			// or disposed here.
			stream.CopyTo( _stream );
		}



		
		/// <summary>
		/// This is a method to convert the stream back into a project object.
		/// </summary>
		/// <returns>
		/// A new copy of the current Project.
		/// </returns>
		public Project ToProject( IXMLConfigurationReader xmlConfigurationReader )
		{
			try
			{
				// Rewinding is required because the previous read or copy leaves the position at
				// the end, which would make the reader see an empty document.
				this._stream.Position = 0;
				return xmlConfigurationReader.ReadFromStream( this._stream, null );
			}
			catch( XmlProjectParsingException )
			{
				// Parsing exceptions from the reader pass through unchanged, so a version error is
				// not wrapped a second time; anything else becomes XmlProjectParsingException.
				throw;
			}
			catch( Exception e )
			{
				throw new XmlProjectParsingException( e );
			}
		}

	    /// <summary>
	    /// Unlike ToProject, this wraps every exception, including an XmlProjectParsingException,
	    /// in a new XmlProjectParsingException.
	    /// </summary>
	    public Project ToWiringDiagramProject(IXMLConfigurationReader xmlConfigurationReader, Func<Property.Owner, Property.Owner, Property.Owner, bool, int, Project> fnCreateProject)
	    {
	        try
	        {
	            this._stream.Position = 0;
	            return xmlConfigurationReader.ReadFromStream(this._stream, fnCreateProject);
	        }
	        catch (Exception e)
	        {
	            throw new XmlProjectParsingException(e);
	        }
	    }

	    /// <summary>
		/// Copy the XML document to a stream.
		/// </summary>
		/// <remarks>
		/// Useful method to store the XML document outside a XmlProject.
		/// </remarks>
		/// <param name="stream">
		/// A <see cref="Stream"/> to copy the project's XML document to.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="stream"/> is null.
		/// </exception>
		public void CopyToStream( Stream stream )
		{
			// Rewinds first so every call copies the full document, whatever an earlier read left
			// behind.
			this._stream.Position = 0;
			this._stream.CopyTo( stream );
		}


		/// <summary>
		/// Copies the stored XML document to a string.
		/// </summary>
		/// <remarks>
		/// This presumes the XML document is stored as text.
		/// </remarks>
		/// <returns>
		/// A <see cref="String"/> containing the project's XML document.
		/// </returns>
		public string CopyToString()
		{
			var documentData = this.ToByteArray();
			// Decodes as UTF-8; a byte order mark at the start is kept in the returned string.
			return System.Text.Encoding.UTF8.GetString( documentData, 0, documentData.Length );
		}


		/// <summary>
		/// Copies the stored XML document to a byte array.
		/// </summary>
		/// <returns>
		/// A <see cref="Byte"/>[] containing the project's XML document.
		/// </returns>
		public byte[] ToByteArray()
		{
			this._stream.Position = 0;
			// Length is a long; the size check in the writing constructor keeps it well inside the
			// array size limit for projects built from a Project.
			var byteArray = new byte[this._stream.Length];

			// A MemoryStream returns all requested bytes in one Read, so the return value is not
			// checked.
			this._stream.Read( byteArray, 0, byteArray.Length );

			return byteArray;
		}
		
		
		/// <summary>
		/// Writes the XML document file out using the provided file name.
		/// If the similarly named file exists, then the existing file is 
		/// deleted.
		/// </summary>
		/// <param name="fileName">
		/// The name of the file to save to.
		/// </param>
		public void DebugSaveXmlFile(
			string fileName )
		{
			var fileInfo = new FileInfo( fileName );

			if( fileInfo.Exists )
			{
				// Deleting first matters because OpenWrite does not truncate; a longer old file
				// would otherwise keep trailing bytes.
				fileInfo.Delete( );
			}

			using (var fileStream = fileInfo.OpenWrite())
			{
				this.CopyToStream( fileStream );
			}
		}
	}

}
