/*
 * Stand-in for the native converter SC.Interop.dll, which can't be had here. The project calls it
 * through CALVAVO.Model.Services.XS26InteropLibrary (P/Invoke); under Mono it loads this library,
 * built as libSC.Interop.so beside the assemblies by CALVAVO.Model.Services' build.
 *
 * The real library compiles a project's XML into the controller's binary configuration and notes,
 * and back. This stand-in does not know that format: it deflates the XML (zlib) and splits the
 * result in two, the first half as the "configuration" and the rest as the "notes", so both parts
 * are needed to rebuild the XML, as in the real pair. CRCs are zlib's CRC-32.
 * Only the functions the project calls are here.
 */
#include <string.h>

/* zlib, declared here so that only the runtime library (libz.so.1) is needed to build. */
typedef unsigned long uLong;
extern int compress2(unsigned char *dest, uLong *destLen, const unsigned char *source, uLong sourceLen, int level);
extern int uncompress(unsigned char *dest, uLong *destLen, const unsigned char *source, uLong sourceLen);
extern uLong crc32(uLong crc, const unsigned char *buf, unsigned int len);

#define Z_OK 0
#define MAX_PACKED (2 * 16000)

unsigned int CALVAVO_CalculateCRC(const unsigned char *buffer, unsigned int length)
{
	return (unsigned int)crc32(0, buffer, length);
}

/* Returns 0, or -1 when the packed XML does not fit the two buffers. */
int CALVAVO_XMLToBinary(const unsigned char *xml, unsigned int xmlLength,
	unsigned char *binary, unsigned int binaryMax, unsigned int *binarySize, unsigned int *binaryCRC,
	unsigned char *notes, unsigned int notesMax, unsigned int *notesSize, unsigned int *notesCRC)
{
	unsigned char packed[MAX_PACKED];
	uLong packedLength = sizeof(packed);
	unsigned int first;

	if (compress2(packed, &packedLength, xml, xmlLength, 9) != Z_OK)
		return -1;
	first = (unsigned int)(packedLength + 1) / 2;
	if (first > binaryMax || packedLength - first > notesMax)
		return -1;
	memcpy(binary, packed, first);
	memcpy(notes, packed + first, packedLength - first);
	*binarySize = first;
	*notesSize = (unsigned int)packedLength - first;
	*binaryCRC = CALVAVO_CalculateCRC(binary, *binarySize);
	*notesCRC = CALVAVO_CalculateCRC(notes, *notesSize);
	return 0;
}

/* Returns the XML length, or -1 when the parts are no packed XML or it does not fit xmlMax. */
int CALVAVO_BinaryToXML(const unsigned char *binary, unsigned int binaryLength,
	const unsigned char *notes, unsigned int notesLength,
	unsigned char *xml, unsigned int xmlMax)
{
	unsigned char packed[MAX_PACKED];
	uLong xmlLength = xmlMax;

	if (binaryLength + notesLength > sizeof(packed))
		return -1;
	memcpy(packed, binary, binaryLength);
	memcpy(packed + binaryLength, notes, notesLength);
	if (uncompress(xml, &xmlLength, packed, binaryLength + notesLength) != Z_OK)
		return -1;
	return (int)xmlLength;
}
