/*
 * Declares licensing support types: NTP modes, sources of a license problem, processor
 * architecture codes and a system information struct. ProcessorArchitecture is stored as ushort,
 * so UNKNOWN fits as 0xFFFF. SystemInfo nests ProcArchitecture inline for marshalling, then lists
 * page size, address range, processor mask and count, type, allocation granularity, level and
 * revision.
 */
using System;
using System.Runtime.InteropServices;

namespace Cylarel.Chart.CF.Licensing
{
	public enum NtpMode
	{
		SymmetricActive,
		SymmetricPassive,
		Client,
		Server,
		Broadcast,
		Unknown
	}

	public enum ProblemSource
	{
		CustomerElementDontExist,
		ProductDescriptionOmitted,
		IllegalProductDescription,
		IllegalValue,
		Exception
	}

	public enum ProcessorArchitecture : ushort
	{
		INTEL = 0,
		MIPS = 1,
		ALPHA = 2,
		PPC = 3,
		SHX = 4,
		ARM = 5,
		IA64 = 6,
		ALPHA64 = 7,
		UNKNOWN = 0xFFFF
	}

	public struct ProcArchitecture
	{
		public ProcessorArchitecture wProcessorArchitecture;
		public ushort wReserved;
	}

	public struct SystemInfo
	{
		[MarshalAs(UnmanagedType.Struct)]
		public ProcArchitecture Architecture;
		public Int32 dwPageSize;
		public Int32 lpMinimumApplicationAddress;
		public Int32 lpMaximumApplicationAddress;
		public Int32 dwActiveProcessorMask;
		public Int32 dwNumberOfProcessors;
		public Int32 dwProcessorType;
		public Int32 dwAllocationGranularity;
		public UInt16 wProcessorLevel;
		public UInt16 wProcessorRevision;
	}
}
