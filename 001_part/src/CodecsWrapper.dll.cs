/*
 * Exposes native codec, Direct3D/DXVA and Win32 entry points to managed code, and performs
 * operations on native C++ objects directly: COM smart pointers, deques of surface samples, HWND
 * vectors, ATL strings, BSTRs, VARIANTs and registry keys, each read and written at fixed byte
 * offsets. Every pointer is stored and read as a 32-bit int, so these layouts only hold in a
 * 32-bit process. For H.264 random access, SearchRecoveryPoint advances a small state machine that
 * JudgeFrameUsability later uses to hide decoded pictures until a usable frame arrives. The
 * remaining code runs module startup and shutdown. A language-support object keeps the current
 * stage's failure message in a GC handle, the shared count wd tracks initialized domains, and
 * atexit tables of encoded function pointers grow under a reference-counted monitor lock.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
	/// <summary>
	/// Set to 1 by the first DomainUnload through Interlocked.Exchange, so the unload work runs at
	/// most once until ResetUninitialized puts it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int uninitialized;

	/// <summary>
	/// Progress of the vtable stage; ResetInitializedVtables returns it to NotInProgress, as the
	/// matching Reset methods further down do for the native, per-process and per-app-domain
	/// states.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State initializedVtables;

	[FixedAddressValueType]
	internal static bool isDefaultDomain;

	[FixedAddressValueType]
	internal static b.Progress.State initializedNative;

	/// <summary>
	/// DomainUnload does nothing while this is 0, whatever uninitialized holds.
	/// </summary>
	[FixedAddressValueType]
	internal static int initialized;

	[FixedAddressValueType]
	internal static b.Progress.State initializedPerProcess;

	[FixedAddressValueType]
	internal static b.Progress.State initializedPerAppDomain;

	/// <summary>
	/// Capacity, in entries, of the app-domain exit table; _initatexit_app_domain starts it at 32,
	/// which matches its 128-byte block of 4-byte entries.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Begin of the app-domain exit table, kept only in EncodePointer form; with the end pointer
	/// below it brackets the registered entries, and the end marks the next free slot.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Address of the GCHandle for the shared lock object, or null when no lock exists;
	/// GetLockHandle turns it back into a GCHandle.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* lockHandle;

	/// <summary>
	/// Number of outstanding lock references; AddLockRef resets it to 0 whenever it creates a fresh
	/// lock object, and RemoveLockRef calls aog when it falls back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockRefCount;

	/// <summary>
	/// DecodePointer and EncodePointer keep the exit-table pointers encoded: _atexit_helper decodes
	/// both before use and encodes them again before storing, and the _initatexit methods store
	/// them encoded from the start.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer", CallingConvention = CallingConvention.StdCall)]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	public static extern unsafe void* DecodePointer(void* Ptr);

	[DllImport("MSVCR100.dll", EntryPoint = "_encoded_null", CallingConvention = CallingConvention.Cdecl)]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* _encoded_null();

	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer", CallingConvention = CallingConvention.StdCall)]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* EncodePointer(void* Ptr);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void GetSystemInfo(_SYSTEM_INFO* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern _CPUINFO QueryCpuInfo();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyComPtr(ATL.av* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroySampleIterator(std.ci* p0);

	/// <summary>
	/// The copy helpers below pass byte counts and add the same count to the returned destination
	/// to get the end of the copied range.
	/// </summary>
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.exception* ConstructException(std.exception* p0, sbyte** p1);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void DestroyException(std.exception* p0);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe void RaiseError(sbyte* p0);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std._Container_base12* ConstructContainerBase(std._Container_base12* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void OrphanAllIterators(std._Container_base12* p0);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void DestroyContainerBase(std._Container_base12* p0);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* @new(uint p0);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void DeleteArray(void* p0);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void delete(void* p0);

	/// <summary>
	/// ResetFFmpegBuffer and FreeFFmpegBuffer pass the address of the pointer field, not the
	/// pointer it holds, following the av_freep convention.
	/// </summary>
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void av_freep(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe void* av_realloc(void* p0, uint p1);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* av_malloc(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ReleaseSurfaceSample(SurfaceAllocatorDxVA* p0, H264Dxva2SurfaceSample* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int ReleaseSample(H264Dxva2SurfaceSample* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int GetFreeSurfaceSample(SurfaceAllocatorDxVA* p0, H264Dxva2SurfaceSample** p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void FFH264UpdateRefFramesList(_DXVA_PicParams_H264* p0, AVCodecContext* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void FFH264SetCurrentPicture(int p0, _DXVA_PicParams_H264* p1, AVCodecContext* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int FFH264BuildPicParams(_DXVA_PicParams_H264* p0, _DXVA_Qmatrix_H264* p1, int* p2, int* p3, AVCodecContext* p4, uint p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void FF264UpdateRefFrameSliceLong(_DXVA_PicParams_H264* p0, _DXVA_Slice_H264_Long* p1, AVCodecContext* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void FFH264SetDxvaSliceLong(AVCodecContext* p0, void* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int FFH264DecodeBuffer(AVCodecContext* p0, byte* p1, uint p2, int* p3, int* p4, long* p5);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void Sleep(uint p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe IDirect3DSurface9* GetSampleSurface(H264Dxva2SurfaceSample* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* AllocateBuffer(uint p0);

	/// <summary>
	/// SearchRecoveryPoint acts on results 1, 2 and 3 and passes the address of its counter at byte
	/// 4 as the last argument.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe int avcodec_h264_search_recovery_point(AVCodecContext* p0, byte* p1, int p2, int* p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int SoftwareParseBuffer(VideoDecoderSoftware* p0, byte* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int SoftwareDecodeBuffer(VideoDecoderSoftware* p0, byte* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int SoftwareDecodeFrame(VideoDecoderSoftware* p0, [MarshalAs(UnmanagedType.U1)] bool p1, [MarshalAs(UnmanagedType.U1)] bool p2, [MarshalAs(UnmanagedType.U1)] bool p3, byte* p4, int p5, int* p6, int* p7, tagRECT* p8);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe IDirect3DTexture9* GetSoftwareTexture(VideoDecoderSoftware* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int SoftwareRender(VideoDecoderSoftware* p0, [MarshalAs(UnmanagedType.U1)] bool p1, [MarshalAs(UnmanagedType.U1)] bool p2, HWND__* p3, void* p4, uint p5, uint p6);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int SetRect(tagRECT* p0, int p1, int p2, int p3, int p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int GetSoftwareFrameSize(VideoDecoderSoftware* p0, int* p1, int* p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int SoftwareFeedBuffer(VideoDecoderSoftware* p0, byte* p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe VideoDecoderSoftware* DestroySoftwareDecoder(VideoDecoderSoftware* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint SysStringByteLen(char* p0);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* SysAllocStringByteLen(sbyte* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int VariantCopy(tagVARIANT* p0, tagVARIANT* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe void __ExceptionPtrCopy(void* p0, void* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern _OSVERSIONINFOEXW QueryOsVersion();

	/// <summary>
	/// memmove_s and memcpy_s take the destination capacity and the copy length in bytes; CopyChars
	/// and MoveChars double character counts to get them.
	/// </summary>
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int memmove_s(void* p0, uint p1, void* p2, uint p3);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int memcpy_s(void* p0, uint p1, void* p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe HINSTANCE__* GetResourceInstance(ATL.CAtlBaseModule* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	internal static extern unsafe HRSRC__* FindResourceExW(HINSTANCE__* p0, char* p1, char* p2, ushort p3);

	/// <summary>
	/// Counts for wmemcpy_s are in characters; CheckedWmemcpy and CopyString send its return code
	/// through the same cases as AtlCrtErrorCheck.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe int wmemcpy_s(char* p0, uint p1, char* p2, uint p3);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HRSRC__* FindResourceW(HINSTANCE__* p0, char* p1, char* p2);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* LoadResource(HINSTANCE__* p0, HRSRC__* p1);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* LockResource(void* p0);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint SizeofResource(HINSTANCE__* p0, HRSRC__* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void OrphanVectorIterators(std._Container_base0* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	internal static extern unsafe int InterlockedDecrement(int* p0);

	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern int __CxxQueryExceptionSize();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxDetectRethrow(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe char* wcsstr(char* p0, char* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	internal static extern unsafe int GetClassNameW(HWND__* p0, char* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _getFiberPtrId();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void _amsg_exit(int p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void __security_init_cookie();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void _cexit();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("CodecsWrapperNative", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void terminate();

	internal static void InitCpuInfo()
	{
		mb = QueryCpuInfo();
	}

	/// <summary>
	/// Rounds dim up to the next multiple of 16 by integer division. Example: 1080 gives (1095 /
	/// 16) * 16 = 68 * 16 = 1088, while 1920 stays 1920. Division truncates toward zero, so -5
	/// gives 0.
	/// </summary>
	internal static unsafe int AlignProcessorDimension(VideoProcessorDxVA* h, int dim)
	{
		return (dim + 15) / 16 * 16;
	}

	/// <summary>
	/// Each InitComPtr overload writes 0 into the single 4-byte interface pointer at the start of
	/// the smart-pointer object and returns the same address. The matching Value, Address, Arrow,
	/// IsNull, Equals and NotEquals helpers all work on that one field.
	/// </summary>
	internal static unsafe ATL.aw* InitComPtr(ATL.aw* h)
	{
		*(int*)h = 0;
		return h;
	}

	/// <summary>
	/// Returns where the pointer is stored, for out-parameters that fill it; this helper does
	/// nothing to a pointer already held there.
	/// </summary>
	internal static unsafe IDirectXVideoProcessorService** ProcessorServiceAddress(ATL.ba* h)
	{
		return (IDirectXVideoProcessorService**)h;
	}

	/// <summary>
	/// Returns the stored interface pointer itself, retyped as the arrow type, so members are
	/// called on the underlying object rather than on the smart pointer.
	/// </summary>
	internal static unsafe ATL.bb* ProcessorServiceArrow(ATL.ba* h)
	{
		return (ATL.bb*)*(int*)h;
	}

	internal static unsafe ATL.ax* InitComPtr(ATL.ax* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal static unsafe IDirectXVideoProcessor** ProcessorAddress(ATL.bc* h)
	{
		return (IDirectXVideoProcessor**)h;
	}

	internal static unsafe ATL.bd* ProcessorArrow(ATL.bc* h)
	{
		return (ATL.bd*)*(int*)h;
	}

	/// <summary>
	/// Null test on the stored 4-byte value; an object built by InitComPtr reports true until
	/// something is stored.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ProcessorIsNull(ATL.bc* h)
	{
		return *(int*)h == 0;
	}

	internal static unsafe ATL.av* InitComPtr(ATL.av* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal static unsafe IDirect3DDevice9Ex* DeviceExValue(ATL.be* h)
	{
		return (IDirect3DDevice9Ex*)*(int*)h;
	}

	internal static unsafe ATL.bf* DeviceExArrow(ATL.be* h)
	{
		return (ATL.bf*)*(int*)h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DeviceExIsNull(ATL.be* h)
	{
		return *(int*)h == 0;
	}

	/// <summary>
	/// Value helpers return the stored pointer and Address helpers return the field's own location.
	/// Example: for a field holding p, SurfaceValue gives p and SurfaceAddress gives the field's
	/// address.
	/// </summary>
	internal static unsafe IDirect3DSurface9* SurfaceValue(ATL.bg* h)
	{
		return (IDirect3DSurface9*)*(int*)h;
	}

	internal static unsafe IDirect3DSurface9** SurfaceAddress(ATL.bg* h)
	{
		return (IDirect3DSurface9**)h;
	}

	internal static unsafe ATL.bh* SurfaceArrow(ATL.bg* h)
	{
		return (ATL.bh*)*(int*)h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SurfaceIsNull(ATL.bg* h)
	{
		return *(int*)h == 0;
	}

	internal static unsafe IDirect3DDevice9* DeviceValue(ATL.bi* h)
	{
		return (IDirect3DDevice9*)*(int*)h;
	}

	internal static unsafe IDirect3DDevice9** DeviceAddress(ATL.bi* h)
	{
		return (IDirect3DDevice9**)h;
	}

	internal static unsafe ATL.ba* InitComPtr(ATL.ba* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal static unsafe IDirectXVideoProcessorService* ProcessorServiceValue(ATL.ba* h)
	{
		return (IDirectXVideoProcessorService*)*(int*)h;
	}

	/// <summary>
	/// Compares the stored pointer with pT as 32-bit integers, so pointer identity decides; two
	/// null pointers count as equal and make this return false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ProcessorServiceNotEquals(ATL.ba* h, IDirectXVideoProcessorService* pT)
	{
		return *(int*)h != (int)pT;
	}

	internal static unsafe ATL.bc* InitComPtr(ATL.bc* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal static unsafe IDirectXVideoProcessor* ProcessorValue(ATL.bc* h)
	{
		return (IDirectXVideoProcessor*)*(int*)h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ProcessorNotEquals(ATL.bc* h, IDirectXVideoProcessor* pT)
	{
		return *(int*)h != (int)pT;
	}

	internal static unsafe ATL.be* InitComPtr(ATL.be* h)
	{
		*(int*)h = 0;
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DeviceExNotEquals(ATL.be* h, IDirect3DDevice9Ex* pT)
	{
		return *(int*)h != (int)pT;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ProcessorServiceEquals(ATL.ba* h, IDirectXVideoProcessorService* pT)
	{
		return *(int*)h == (int)pT;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ProcessorEquals(ATL.bc* h, IDirectXVideoProcessor* pT)
	{
		return *(int*)h == (int)pT;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DeviceExEquals(ATL.be* h, IDirect3DDevice9Ex* pT)
	{
		return *(int*)h == (int)pT;
	}

	/// <summary>
	/// Same rounding as AlignProcessorDimension: 720 stays 720 and 1366 gives (1381 / 16) * 16 = 86
	/// * 16 = 1376.
	/// </summary>
	internal static unsafe int AlignAllocatorDimension(SurfaceAllocatorDxVA* h, int dim)
	{
		return (dim + 15) / 16 * 16;
	}

	internal static unsafe ATL.ay* InitComPtr(ATL.ay* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal static unsafe ATL.br* InitComPtr(ATL.br* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal static unsafe ATL.bw* DeviceManagerArrow(ATL.bv* h)
	{
		return (ATL.bw*)*(int*)h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DeviceManagerEquals(ATL.bv* h, IDirect3DDeviceManager9* pT)
	{
		return *(int*)h == (int)pT;
	}

	internal static unsafe ATL.bs* InitComPtr(ATL.bs* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal static unsafe IDirect3DTexture9* TextureValue(ATL.bx* h)
	{
		return (IDirect3DTexture9*)*(int*)h;
	}

	internal static unsafe IDirect3DTexture9** TextureAddress(ATL.bx* h)
	{
		return (IDirect3DTexture9**)h;
	}

	/// <summary>
	/// The std.bt and std.bz views share one layout here: byte 8 holds the map size, byte 12 the
	/// start offset and byte 16 the element count. A zero count means empty whatever the offset is.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SampleQueueIsEmpty(std.bt* h)
	{
		return *(int*)((byte*)h + 16) == 0;
	}

	internal static unsafe void SampleQueuePushBack(std.bt* h, H264Dxva2SurfaceSample** _Val)
	{
		aab((std.bz*)h, _Val);
	}

	/// <summary>
	/// Removes the front element by moving the start offset forward and shrinking the count;
	/// elements are plain pointers, so nothing is destroyed. An empty queue is left untouched.
	/// </summary>
	internal static unsafe void SampleQueuePopFront(std.bt* h)
	{
		uint size = (uint)*(int*)((byte*)h + 16);
		if (size != 0U)
		{
			*(int*)((byte*)h + 12) = *(int*)((byte*)h + 12) + 1;
			uint offset = (uint)*(int*)((byte*)h + 12);
			// The offset wraps to 0 once it reaches four times the map size at byte 8. Example: a
			// map size of 2 gives a limit of 8, so an offset of 7 becomes 8 and is then reset to
			// 0.
			if ((uint)(*(int*)((byte*)h + 8) << 2) <= offset)
			{
				*(int*)((byte*)h + 12) = 0;
			}
			uint newSize = size - 1U;
			*(int*)((byte*)h + 16) = (int)newSize;
			// When the last element leaves, the offset is also reset to 0, so an emptied queue
			// starts again from the first slot.
			if (newSize == 0U)
			{
				*(int*)((byte*)h + 12) = 0;
			}
		}
	}

	internal static unsafe ATL.bq* InitComPtr(ATL.bq* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal static unsafe IDirectXVideoDecoderService** DecoderServiceAddress(ATL.ca* h)
	{
		return (IDirectXVideoDecoderService**)h;
	}

	internal static unsafe ATL.cb* DecoderServiceArrow(ATL.ca* h)
	{
		return (ATL.cb*)*(int*)h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DecoderServiceEquals(ATL.ca* h, IDirectXVideoDecoderService* pT)
	{
		return *(int*)h == (int)pT;
	}

	internal static unsafe ATL.bg* InitComPtr(ATL.bg* h)
	{
		*(int*)h = 0;
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SurfaceNotEquals(ATL.bg* h, IDirect3DSurface9* pT)
	{
		return *(int*)h != (int)pT;
	}

	internal static unsafe ATL.bv* InitComPtr(ATL.bv* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal static unsafe IDirect3DDeviceManager9* DeviceManagerValue(ATL.bv* h)
	{
		return (IDirect3DDeviceManager9*)*(int*)h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DeviceManagerNotEquals(ATL.bv* h, IDirect3DDeviceManager9* pT)
	{
		return *(int*)h != (int)pT;
	}

	internal static unsafe ATL.bx* InitComPtr(ATL.bx* h)
	{
		*(int*)h = 0;
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool TextureNotEquals(ATL.bx* h, IDirect3DTexture9* pT)
	{
		return *(int*)h != (int)pT;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SampleDequeIsEmpty(std.bz* h)
	{
		return *(int*)((byte*)h + 16) == 0;
	}

	/// <summary>
	/// Same front removal as SampleQueuePopFront, applied to the std.bz view of the layout.
	/// </summary>
	internal static unsafe void SampleDequePopFront(std.bz* h)
	{
		uint size = (uint)*(int*)((byte*)h + 16);
		if (size != 0U)
		{
			*(int*)((byte*)h + 12) = *(int*)((byte*)h + 12) + 1;
			uint offset = (uint)*(int*)((byte*)h + 12);
			if ((uint)(*(int*)((byte*)h + 8) << 2) <= offset)
			{
				*(int*)((byte*)h + 12) = 0;
			}
			uint newSize = size - 1U;
			*(int*)((byte*)h + 16) = (int)newSize;
			if (newSize == 0U)
			{
				*(int*)((byte*)h + 12) = 0;
			}
		}
	}

	internal static unsafe ATL.ca* InitComPtr(ATL.ca* h)
	{
		*(int*)h = 0;
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SurfaceEquals(ATL.bg* h, IDirect3DSurface9* pT)
	{
		return *(int*)h == (int)pT;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool TextureEquals(ATL.bx* h, IDirect3DTexture9* pT)
	{
		return *(int*)h == (int)pT;
	}

	/// <summary>
	/// Removing from the back only shrinks the count at byte 16. The start offset changes only when
	/// the deque becomes empty, and then it is reset to 0. Example: count 3 with offset 5 gives
	/// count 2, offset 5; count 1 with offset 5 gives count 0, offset 0.
	/// </summary>
	internal static unsafe void SampleDequePopBack(std.bz* h)
	{
		uint size = (uint)*(int*)((byte*)h + 16);
		if (size != 0U)
		{
			uint newSize = size - 1U;
			*(int*)((byte*)h + 16) = (int)newSize;
			if (newSize == 0U)
			{
				*(int*)((byte*)h + 12) = 0;
			}
		}
	}

	internal static unsafe std.ce* InitSampleAllocator(std.ce* h)
	{
		return h;
	}

	[SpecialName]
	internal static unsafe std.ce* InitSampleAllocator(std.ce* h, std.ce* p)
	{
		return h;
	}

	/// <summary>
	/// Frees the whole block with delete; the count is not needed to free it.
	/// </summary>
	internal static unsafe void DeallocateSamples(std.ce* h, H264Dxva2SurfaceSample** _Ptr, uint count)
	{
		delete((void*)_Ptr);
	}

	internal static unsafe H264Dxva2SurfaceSample** AllocateSamples(std.ce* h, uint _Count)
	{
		return abk(_Count, null);
	}

	internal static unsafe void DeallocateSampleMap(std.ck* h, H264Dxva2SurfaceSample*** _Ptr, uint count)
	{
		delete((void*)_Ptr);
	}

	internal static unsafe H264Dxva2SurfaceSample** DereferenceSampleIterator(std.ci* h)
	{
		return aav((std.cj*)h);
	}

	internal static unsafe void DeallocateProxy(std.cl* h, std._Container_proxy* _Ptr, uint count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// Fixed limit of 1073741823 (2^30 - 1) elements; at 4 bytes each, this is the largest count
	/// whose byte size still fits in 32 bits.
	/// </summary>
	internal static unsafe uint SampleDequeMaxSize(std.bz* h)
	{
		return 1073741823U;
	}

	internal static unsafe H264Dxva2SurfaceSample*** AllocateSampleMap(std.ck* h, uint _Count)
	{
		return abl(_Count, null);
	}

	/// <summary>
	/// Builds an iterator from three 4-byte fields: byte 0 takes the owning deque's first field,
	/// byte 4 is cleared, and byte 8 holds the logical offset _Off.
	/// </summary>
	internal static unsafe std.ci* InitSampleIterator(std.ci* h, uint _Off, std._Container_base12* _Pdeque)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		// A null _Pdeque leaves byte 0 at 0, so the iterator has no owner; InitConstSampleIterator
		// follows the same rules.
		if (_Pdeque != null)
		{
			*(int*)h = *(int*)_Pdeque;
		}
		*(int*)((byte*)h + 8) = (int)_Off;
		return h;
	}

	internal static unsafe std._Container_proxy* AllocateProxy(std.cl* h, uint _Count)
	{
		return abm(_Count, null);
	}

	internal static unsafe uint SampleAllocatorMaxSize(std.ce* h)
	{
		return 1073741823U;
	}

	internal static unsafe std.cj* InitConstSampleIterator(std.cj* h, uint _Off, std._Container_base12* _Pdeque)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		if (_Pdeque != null)
		{
			*(int*)h = *(int*)_Pdeque;
		}
		*(int*)((byte*)h + 8) = (int)_Off;
		return h;
	}

	/// <summary>
	/// Copies the deque's first field into the iterator; a null deque leaves the iterator as it
	/// was, without clearing it.
	/// </summary>
	internal static unsafe void AdoptSampleDeque(std.cj* h, std.bz* _Pdeque)
	{
		if (_Pdeque != null)
		{
			*(int*)h = *(int*)_Pdeque;
		}
	}

	internal static unsafe void DestroySampleSlot(std.ce* _Alval, H264Dxva2SurfaceSample** _Pdest)
	{
	}

	/// <summary>
	/// Copies one 4-byte sample pointer from _Src into _Pdest in place, and skips a null
	/// destination. The flag and finally block follow placement construction: if the copy threw,
	/// the two-argument delete, which does nothing, would run.
	/// </summary>
	internal static unsafe void ConstructSampleSlot(std.ce* _Alval, H264Dxva2SurfaceSample** _Pdest, H264Dxva2SurfaceSample** _Src)
	{
		bool constructed = false;
		try
		{
			if (_Pdest != null)
			{
				*(int*)_Pdest = *(int*)_Src;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)_Pdest, (void*)_Pdest);
			}
		}
	}

	internal static unsafe void DestroySampleMapSlot(std.ck* _Alval, H264Dxva2SurfaceSample*** _Pdest)
	{
	}

	internal static unsafe std.cl* InitProxyAllocator(std.cl* h, std.ce* p)
	{
		return h;
	}

	internal static unsafe void DestroyProxySlot(std.cl* _Alval, std._Container_proxy* _Pdest)
	{
	}

	/// <summary>
	/// Copies a run of 4-byte map entries with memmove, so the ranges may overlap, and returns the
	/// end of the copy in the destination. Example: a 12-byte span is 3 entries, so 12 bytes are
	/// moved and _Dest + 12 is returned.
	/// </summary>
	internal static unsafe H264Dxva2SurfaceSample*** CopySampleMap(H264Dxva2SurfaceSample*** _First, H264Dxva2SurfaceSample*** _Last, H264Dxva2SurfaceSample*** _Dest, std.ck* _Al)
	{
		// Shifting right by 2 and multiplying by 4 rounds the byte span down to whole 4-byte
		// entries.
		uint count = (uint)(int)(((byte*)_Last - (byte*)_First >> 2) * 4);
		return (H264Dxva2SurfaceSample***)((byte*)memmove((void*)_Dest, (void*)_First, count) + (int)count);
	}

	internal static unsafe void DestroySampleMapRange(H264Dxva2SurfaceSample*** _First, H264Dxva2SurfaceSample*** _Last, std.ck* _Al)
	{
	}

	internal static unsafe std.ck* InitSampleMapAllocator(std.ck* h, std.ce* p)
	{
		return h;
	}

	internal static unsafe void ConstructSample(std.ce* h, H264Dxva2SurfaceSample** _Ptr, H264Dxva2SurfaceSample** _Val)
	{
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_Val;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)_Ptr, (void*)_Ptr);
			}
		}
	}

	internal static unsafe void DestroySample(std.ce* h, H264Dxva2SurfaceSample** _Ptr)
	{
	}

	internal static unsafe void DestroySampleMapEntry(std.ck* h, H264Dxva2SurfaceSample*** _Ptr)
	{
	}

	internal static unsafe void DestroyProxy(std.cl* h, std._Container_proxy* _Ptr)
	{
	}

	internal static unsafe H264Dxva2SurfaceSample** AddressOfSample(H264Dxva2SurfaceSample** _Arg)
	{
		return _Arg;
	}

	internal static unsafe std._Scalar_ptr_iterator_tag SampleMapIteratorCategory(H264Dxva2SurfaceSample*** h, H264Dxva2SurfaceSample*** p)
	{
		return default(std._Scalar_ptr_iterator_tag);
	}

	internal static unsafe H264Dxva2SurfaceSample*** CopySampleMapScalar(H264Dxva2SurfaceSample*** _First, H264Dxva2SurfaceSample*** _Last, H264Dxva2SurfaceSample*** _Dest, std.ck* allocator, std._Scalar_ptr_iterator_tag category)
	{
		uint count = (uint)(int)(((byte*)_Last - (byte*)_First >> 2) * 4);
		return (H264Dxva2SurfaceSample***)((byte*)memmove((void*)_Dest, (void*)_First, count) + (int)count);
	}

	internal static unsafe H264Dxva2SurfaceSample*** NullSampleMap(H264Dxva2SurfaceSample*** h)
	{
		return null;
	}

	internal static unsafe void DestroySampleMapRange(H264Dxva2SurfaceSample*** _First, H264Dxva2SurfaceSample*** _Last, std.ck* _Al, std._Scalar_ptr_iterator_tag category)
	{
	}

	internal static unsafe std._Container_proxy* AddressOfProxy(std._Container_proxy* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void ConstructSampleAt(H264Dxva2SurfaceSample** _Ptr, H264Dxva2SurfaceSample** _Val)
	{
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_Val;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)_Ptr, (void*)_Ptr);
			}
		}
	}

	internal static unsafe void DestroySampleAt(H264Dxva2SurfaceSample** _Ptr)
	{
	}

	internal static unsafe void DestroySampleMapAt(H264Dxva2SurfaceSample*** _Ptr)
	{
	}

	internal static unsafe void DestroyProxyAt(std._Container_proxy* _Ptr)
	{
	}

	/// <summary>
	/// Writes the same 4-byte value into _Count consecutive slots from _Dest; a count of 0 writes
	/// nothing. Example: a count of 3 fills _Dest, _Dest + 4 and _Dest + 8.
	/// </summary>
	internal static unsafe void FillSampleMap(H264Dxva2SurfaceSample*** _Dest, uint _Count, H264Dxva2SurfaceSample*** _Val)
	{
		if (0U < _Count)
		{
			do
			{
				*(int*)_Dest = *(int*)_Val;
				_Count -= 1U;
				_Dest = (H264Dxva2SurfaceSample***)((byte*)_Dest + 4);
			}
			while (_Count > 0U);
		}
	}

	internal static unsafe void delete(void* h, void* p)
	{
	}

	/// <summary>
	/// Placement new returns _Where unchanged, so construction happens in memory the caller already
	/// owns; size is not checked against it.
	/// </summary>
	internal static unsafe void* @new(uint size, void* _Where)
	{
		return _Where;
	}

	/// <summary>
	/// Links an iterator to a container by copying the container's first field into the iterator's
	/// first field; a null parent leaves the iterator unchanged.
	/// </summary>
	internal static unsafe void AdoptContainer(std._Iterator_base12* h, std._Container_base12* _Parent)
	{
		if (_Parent != null)
		{
			*(int*)h = *(int*)_Parent;
		}
	}

	/// <summary>
	/// Iterator bases start as two zeroed 4-byte fields; InitContainerProxy gives a proxy the same
	/// state.
	/// </summary>
	internal static unsafe std._Iterator_base12* InitIteratorBase(std._Iterator_base12* h)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		return h;
	}

	internal static unsafe std._Container_proxy* InitContainerProxy(std._Container_proxy* h)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		return h;
	}

	internal static unsafe void DestroyIteratorBase(std._Iterator_base12* h)
	{
	}

	/// <summary>
	/// Reads the single flag byte at offset 12; ResetFFmpegBuffer and FreeFFmpegBuffer clear it.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool FFmpegBufferHasData(H264FFmpegBuffer* h)
	{
		return *(byte*)((byte*)h + 12) != 0;
	}

	/// <summary>
	/// Returns the buffer to its empty state. The data pointer at byte 0 is freed if set, then
	/// zeroed along with byte 4; byte 8 is set to 16 and the flag at byte 12 cleared.
	/// FreeFFmpegBuffer does the same steps, and a second call finds the pointer already 0 and
	/// skips av_freep.
	/// </summary>
	internal static unsafe void ResetFFmpegBuffer(H264FFmpegBuffer* h)
	{
		if (*(int*)h != 0)
		{
			av_freep((void*)h);
		}
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 16;
		*(sbyte*)((byte*)h + 12) = 0;
	}

	internal static unsafe void FreeFFmpegBuffer(H264FFmpegBuffer* h)
	{
		if (*(int*)h != 0)
		{
			av_freep((void*)h);
		}
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 16;
		*(sbyte*)((byte*)h + 12) = 0;
	}

	/// <summary>
	/// Compares the cached value vd with 1536; any value of 1536 or more gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsVistaOrLater()
	{
		return vd >= 1536U;
	}

	[SpecialName]
	internal static unsafe std.cw* InitHwndAllocator(std.cw* h, std.cw* p)
	{
		return h;
	}

	/// <summary>
	/// CH264Nalu fields read here: the type at byte 8, a data start offset at 16, the buffer
	/// address at 24 and a position at 28. SetNaluBuffer and MoveToNaluEnd also use bytes 12, 32,
	/// 36 and 40.
	/// </summary>
	internal static unsafe NALU_TYPE GetNaluType(CH264Nalu* h)
	{
		return (NALU_TYPE)(*(int*)((byte*)h + 8));
	}

	/// <summary>
	/// Length is the position at byte 28 minus the start offset at byte 16. Example: start 4 and
	/// position 60 give 56 bytes.
	/// </summary>
	internal static unsafe int GetNaluDataLength(CH264Nalu* h)
	{
		return *(int*)((byte*)h + 28) - *(int*)((byte*)h + 16);
	}

	/// <summary>
	/// The first data byte is the buffer address at byte 24 plus the start offset at byte 16.
	/// </summary>
	internal static unsafe byte* GetNaluData(CH264Nalu* h)
	{
		return (byte*)*(int*)((byte*)h + 24) + *(int*)((byte*)h + 16);
	}

	internal static unsafe FF_DXVA_MODE GetDxvaMode(VideoDecoderDxVA* h)
	{
		return FF_DXVA_MODE.FF_DXVA_MODE_NULL;
	}

	/// <summary>
	/// Direct field reads of the software decoder: the codec context pointer at byte 44 and the
	/// codec value at 24. GetConfigPictureDecode returns the address of the structure embedded at
	/// 120, not a copy.
	/// </summary>
	internal static unsafe AVCodecContext* GetCodecContext(VideoDecoderSoftware* h)
	{
		return (AVCodecContext*)*(int*)((byte*)h + 44);
	}

	internal static unsafe uint GetSoftwareCodec(VideoDecoderSoftware* h)
	{
		return (uint)(*(int*)((byte*)h + 24));
	}

	internal static unsafe _DXVA2_ConfigPictureDecode* GetConfigPictureDecode(VideoDecoderSoftware* h)
	{
		return (_DXVA2_ConfigPictureDecode*)((byte*)h + 120);
	}

	internal static unsafe int QueueFrame(VideoDecoderDxVA* h, long rtStart, long rtStop)
	{
		return -2147024809;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AddToStore(VideoDecoderDxVA* h, int nSurfaceIndex, [MarshalAs(UnmanagedType.U1)] bool bRefPicture, long rtStart, long rtStop, [MarshalAs(UnmanagedType.U1)] bool bIsField, FF_FIELD_TYPE nFieldType, FF_SLICE_TYPE nSliceType, int nCodecSpecific)
	{
		return false;
	}

	internal static unsafe int DecodeFrame(VideoDecoderDxVA* h)
	{
		return -2147467263;
	}

	internal static unsafe void Flush(VideoDecoderDxVA* h)
	{
	}

	/// <summary>
	/// Maps type codes by arithmetic plus two special cases: 0 to 6 become 1 to 7, 7 becomes 16, 8
	/// becomes 17, and any other value becomes 0. Example: 3 gives 4, and 9 gives 0. The argument
	/// is unsigned, so no negative case exists.
	/// </summary>
	internal static unsafe uint MapCompressedBufferType(VideoDecoderDxVA* h, uint dwDxva2CompressedType)
	{
		if (dwDxva2CompressedType <= 6U)
		{
			return dwDxva2CompressedType + 1U;
		}
		if (dwDxva2CompressedType != 7U)
		{
			int result;
			if (dwDxva2CompressedType == 8U)
			{
				result = 17;
			}
			else
			{
				result = 0;
			}
			return (uint)result;
		}
		return 16U;
	}

	/// <summary>
	/// Reads a 4-byte field but keeps only its low byte, so a stored 256 would read back as 0;
	/// GetSliceFlag does the same at byte 15412.
	/// </summary>
	internal static unsafe byte GetFieldFlag(VideoDecoderDxVA* h)
	{
		return (byte)(*(int*)((byte*)h + 15416));
	}

	internal static unsafe byte GetSliceFlag(VideoDecoderDxVA* h)
	{
		return (byte)(*(int*)((byte*)h + 15412));
	}

	internal static unsafe ATL.bu* InitComPtr(ATL.bu* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal static unsafe ATL.dh* DecoderArrow(ATL.cc* h)
	{
		return (ATL.dh*)*(int*)h;
	}

	internal static unsafe ATL.cc* InitComPtr(ATL.cc* h)
	{
		*(int*)h = 0;
		return h;
	}

	/// <summary>
	/// Compares all 16 bytes in order and returns 0 at the first difference, or 1 if all match. Raw
	/// bytes are compared, so field byte order plays no part.
	/// </summary>
	internal static unsafe int IsEqualGUID(_GUID* rguid1, _GUID* rguid2)
	{
		byte* first = (byte*)rguid1;
		byte* second = (byte*)rguid2;
		for (int i = 0; i < 16; i++)
		{
			if (first[i] != second[i])
			{
				return 0;
			}
		}
		return 1;
	}

	internal static unsafe int GuidEquals(_GUID* guidOne, _GUID* guidOther)
	{
		return IsEqualGUID(guidOne, guidOther);
	}

	/// <summary>
	/// Points the parser at a new buffer and resets the position fields at bytes 12, 16, 28 and 32
	/// to 0, so data pointers and lengths taken before this call no longer describe the parser.
	/// </summary>
	internal static unsafe void SetNaluBuffer(CH264Nalu* h, byte* pBuffer, int nSize, int nNALSize)
	{
		*(int*)((byte*)h + 24) = (int)pBuffer;
		*(int*)((byte*)h + 36) = nSize;
		*(int*)((byte*)h + 40) = nNALSize;
		*(int*)((byte*)h + 28) = 0;
		*(int*)((byte*)h + 32) = 0;
		*(int*)((byte*)h + 12) = 0;
		*(int*)((byte*)h + 16) = 0;
	}

	/// <summary>
	/// Moves the position at byte 28 to the position at byte 32 and returns true when that lies
	/// before the size at byte 36. Otherwise it clamps the position to the size and returns false.
	/// Example: size 100 with next 40 gives 40 and true; next 100 gives 100 and false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool MoveToNaluEnd(CH264Nalu* h)
	{
		int nextPosition = *(int*)((byte*)h + 32);
		int size = *(int*)((byte*)h + 36);
		bool result;
		if (nextPosition < size)
		{
			*(int*)((byte*)h + 28) = nextPosition;
			result = true;
		}
		else
		{
			*(int*)((byte*)h + 28) = size;
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Puts the recovery state machine in state 1, the only state in which SearchRecoveryPoint
	/// scans. The counter at byte 4 and the delay at byte 12 start at 0; byte 8 is written only
	/// later, by JudgeFrameUsability.
	/// </summary>
	internal static unsafe H264RandomAccess* InitRandomAccess(H264RandomAccess* h)
	{
		*(int*)h = 1;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 12) = 0;
		return h;
	}

	internal static unsafe void DestroyRandomAccess(H264RandomAccess* h)
	{
	}

	/// <summary>
	/// Restarts the search like InitRandomAccess but loads threadCount into byte 12, which
	/// JudgeFrameUsability counts down before it judges any frame.
	/// </summary>
	internal static unsafe void ResetRandomAccess(H264RandomAccess* h, int threadCount)
	{
		*(int*)h = 1;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 12) = threadCount;
	}

	/// <summary>
	/// Scans only in state 1; in every other state it returns 1 without touching the buffer.
	/// </summary>
	internal static unsafe int SearchRecoveryPoint(H264RandomAccess* h, AVCodecContext* pAVCtx, byte* buf, int buf_size)
	{
		if (*(int*)h == 1)
		{
			int* recoveryFrame = (int*)((byte*)h + 4);
			int found = avcodec_h264_search_recovery_point(pAVCtx, buf, buf_size, recoveryFrame);
			// Result 1 moves to state 2 and zeroes the counter, result 2 moves to state 2 and
			// keeps whatever the counter holds, and result 3 moves to state 0. Any other result
			// returns 0 and stays in state 1, so the next buffer is scanned again.
			switch (found)
			{
			case 1:
				*(int*)h = 2;
				*recoveryFrame = 0;
				return 1;
			case 2:
				*(int*)h = 2;
				return 1;
			case 3:
				*(int*)h = 0;
				return 1;
			}
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Decides whether a decoded frame is reported: while the state is nonzero, *got_picture_ptr is
	/// cleared. It reads 4-byte frame fields at bytes 412, 416, 420 and 424. The state moves from 1
	/// or 2 to 3, then to 4, and reaches 0 once the value at 416 catches up with the value saved
	/// from 412.
	/// </summary>
	internal static unsafe void JudgeFrameUsability(H264RandomAccess* h, AVFrame* pFrame, int* got_picture_ptr)
	{
		int threadDelay = *(int*)((byte*)h + 12);
		// While the delay at byte 12 is above 1, each call decrements it and returns, leaving
		// *got_picture_ptr untouched. Example: a delay of 3 returns early on two calls (3 to 2,
		// then 2 to 1), and the third call continues.
		if (threadDelay > 1)
		{
			int remaining = threadDelay - 1;
			*(int*)((byte*)h + 12) = remaining;
			if (remaining > 0)
			{
				return;
			}
		}
		int state = *(int*)h;
		// State 0 means frames are usable, so the picture is left as decoded.
		if (state == 0)
		{
			return;
		}
		int frameNumMax = *(int*)((byte*)pFrame + 424);
		// The value at byte 424 is the divisor below; when it is 0 the frame is left unjudged and
		// keeps its picture.
		if (frameNumMax == 0)
		{
			return;
		}
		// The counter becomes (value at 420 + counter) modulo the value at 424, and the state
		// becomes 3. Example: 420 = 10, counter 5 and 424 = 16 give 15.
		if (state == 1 || state == 2)
		{
			*(int*)((byte*)h + 4) = (*(int*)((byte*)pFrame + 420) + *(int*)((byte*)h + 4)) % frameNumMax;
			*(int*)h = 3;
		}
		// state still holds the value read before the update above, so a frame that has just moved
		// from 1 or 2 to 3 is checked here too. A counter at or below the value at 420 saves the
		// value at 412 into byte 8 and sets state 4; in the example, 15 <= 10 fails and the state
		// stays 3.
		if (state == 1 || state == 2 || state == 3)
		{
			if (*(int*)((byte*)h + 4) <= *(int*)((byte*)pFrame + 420))
			{
				*(int*)((byte*)h + 8) = *(int*)((byte*)pFrame + 412);
				*(int*)h = 4;
			}
		}
		// State 4 with the value at 416 at least the saved one ends the search: the state becomes
		// 0 and this frame keeps its picture.
		if (*(int*)h == 4 && *(int*)((byte*)pFrame + 416) >= *(int*)((byte*)h + 8))
		{
			*(int*)h = 0;
			return;
		}
		// Any state still nonzero here hides the frame by zeroing *got_picture_ptr.
		if (*(int*)h != 0)
		{
			*got_picture_ptr = 0;
		}
	}

	internal static unsafe void SetDirectXVideoDecoder(VideoDecoderDxVA* h, IDirectXVideoDecoder* pDirectXVideoDecoder)
	{
		afe((ATL.bu*)((byte*)h + 15332), pDirectXVideoDecoder);
	}

	internal static unsafe void OnGetBuffer(TlibavcodecExt* h, AVFrame* pic)
	{
	}

	internal static unsafe void OnReleaseBuffer(TlibavcodecExt* h, AVFrame* pic)
	{
	}

	internal static unsafe void OnRegetBuffer(TlibavcodecExt* h, AVFrame* pic)
	{
	}

	/// <summary>
	/// The decoded frame and output picture pointers live at bytes 292 and 296 of the software
	/// decoder.
	/// </summary>
	internal static unsafe AVFrame* GetDecodedFrame(VideoDecoderSoftware* h)
	{
		return (AVFrame*)*(int*)((byte*)h + 292);
	}

	internal static unsafe AVPicture* GetOutputPicture(VideoDecoderSoftware* h)
	{
		return (AVPicture*)*(int*)((byte*)h + 296);
	}

	internal static unsafe int GetAlignment(VideoDecoderSoftware* h)
	{
		return 16;
	}

	internal static unsafe int GetWidth(VideoDecoderSoftware* h)
	{
		return *(int*)((byte*)h + 276);
	}

	internal static unsafe int GetHeight(VideoDecoderSoftware* h)
	{
		return *(int*)((byte*)h + 280);
	}

	/// <summary>
	/// The width at byte 276 is rounded up to a multiple of 16, the value GetAlignment returns:
	/// 1366 gives 1376. GetAlignedHeight rounds byte 280 the same way, so 1080 gives 1088.
	/// </summary>
	internal static unsafe int GetAlignedWidth(VideoDecoderSoftware* h)
	{
		return (*(int*)((byte*)h + 276) + 15) / 16 * 16;
	}

	internal static unsafe int GetAlignedHeight(VideoDecoderSoftware* h)
	{
		return (*(int*)((byte*)h + 280) + 15) / 16 * 16;
	}

	/// <summary>
	/// Only a nonzero value at byte 100 is passed to adg; the field keeps its value after the call.
	/// </summary>
	internal static unsafe void ReleaseHandle(VideoDecoderSoftware* h)
	{
		uint handle = (uint)(*(int*)((byte*)h + 100));
		if (handle != 0U)
		{
			adg(handle);
		}
	}

	internal static unsafe IDirect3DDevice9Ex** DeviceExAddress(ATL.be* h)
	{
		return (IDirect3DDevice9Ex**)h;
	}

	internal static unsafe IDirect3DDeviceManager9** DeviceManagerAddress(ATL.bv* h)
	{
		return (IDirect3DDeviceManager9**)h;
	}

	internal static unsafe ATL.dk* TextureArrow(ATL.bx* h)
	{
		return (ATL.dk*)*(int*)h;
	}

	internal static unsafe IDirectXVideoDecoder* DecoderValue(ATL.cc* h)
	{
		return (IDirectXVideoDecoder*)*(int*)h;
	}

	internal static unsafe IDirectXVideoDecoder** DecoderAddress(ATL.cc* h)
	{
		return (IDirectXVideoDecoder**)h;
	}

	internal static unsafe IDirectXVideoDecoderService* DecoderServiceValue(ATL.ca* h)
	{
		return (IDirectXVideoDecoderService*)*(int*)h;
	}

	internal static unsafe ATL.di* InitComPtr(ATL.di* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal static unsafe IDirect3D9Ex* Direct3DExValue(ATL.dl* h)
	{
		return (IDirect3D9Ex*)*(int*)h;
	}

	internal static unsafe IDirect3D9Ex** Direct3DExAddress(ATL.dl* h)
	{
		return (IDirect3D9Ex**)h;
	}

	internal static unsafe ATL.dm* Direct3DExArrow(ATL.dl* h)
	{
		return (ATL.dm*)*(int*)h;
	}

	internal static unsafe ATL.dj* InitComPtr(ATL.dj* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal static unsafe IDirect3D9* Direct3DValue(ATL.dn* h)
	{
		return (IDirect3D9*)*(int*)h;
	}

	internal static unsafe IDirect3D9** Direct3DAddress(ATL.dn* h)
	{
		return (IDirect3D9**)h;
	}

	internal static unsafe ATL.dp* Direct3DArrow(ATL.dn* h)
	{
		return (ATL.dp*)*(int*)h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DecoderNotEquals(ATL.cc* h, IDirectXVideoDecoder* pT)
	{
		return *(int*)h != (int)pT;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DecoderServiceNotEquals(ATL.ca* h, IDirectXVideoDecoderService* pT)
	{
		return *(int*)h != (int)pT;
	}

	internal static unsafe ATL.dl* InitComPtr(ATL.dl* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal static unsafe ATL.dn* InitComPtr(ATL.dn* h)
	{
		*(int*)h = 0;
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DecoderEquals(ATL.cc* h, IDirectXVideoDecoder* pT)
	{
		return *(int*)h == (int)pT;
	}

	/// <summary>
	/// True only when the field at byte 16 is exactly 1; any other nonzero value reads as not
	/// initialized.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsInitialized(VideoDecoderSoftware* h)
	{
		return *(int*)((byte*)h + 16) == 1;
	}

	/// <summary>
	/// Each H264Decoder Reset method clears its own fields and reads none, so they can run in any
	/// order.
	/// </summary>
	internal static unsafe void ResetDecodeCounters(H264Decoder* h)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
	}

	/// <summary>
	/// The fields at bytes 8 and 12 are set to -1 rather than 0, unlike every other field these
	/// Reset methods clear.
	/// </summary>
	internal static unsafe void ResetPictureInfo(H264Decoder* h)
	{
		*(int*)((byte*)h + 8) = -1;
		*(int*)((byte*)h + 12) = -1;
		*(int*)((byte*)h + 16) = 0;
		*(sbyte*)((byte*)h + 20) = 0;
		*(sbyte*)((byte*)h + 21) = 0;
		*(int*)((byte*)h + 24) = 0;
	}

	internal static unsafe void ResetTimestamps(H264Decoder* h)
	{
		*(int*)((byte*)h + 28) = 0;
		*(int*)((byte*)h + 32) = 0;
	}

	internal static unsafe void ResetSliceCount(H264Decoder* h)
	{
		*(int*)((byte*)h + 36) = 0;
	}

	internal static unsafe void ResetBufferCount(H264Decoder* h)
	{
		*(int*)((byte*)h + 40) = 0;
	}

	internal static unsafe void ResetErrorCount(H264Decoder* h)
	{
		*(int*)((byte*)h + 44) = 0;
	}

	internal static unsafe void ResetFrameCount(H264Decoder* h)
	{
		*(int*)((byte*)h + 48) = 0;
	}

	internal static unsafe void ResetSkipCount(H264Decoder* h)
	{
		*(int*)((byte*)h + 52) = 0;
	}

	internal static unsafe ATL.CAtlException* InitAtlException(ATL.CAtlException* h, int hr)
	{
		*(int*)h = hr;
		return h;
	}

	/// <summary>
	/// Deletes the critical section embedded at the start of the object and returns 0 in every
	/// case.
	/// </summary>
	internal static unsafe int TermCriticalSection(ATL.CComCriticalSection* h)
	{
		DeleteCriticalSection((_RTL_CRITICAL_SECTION*)h);
		return 0;
	}

	/// <summary>
	/// Replaces the destination with a separate copy of src's BSTR. SysStringByteLen and
	/// SysAllocStringByteLen copy by exact byte length, so embedded zero characters survive. A null
	/// source gives a null destination.
	/// </summary>
	[SpecialName]
	internal static unsafe ATL.CComBSTR* AssignBstr(ATL.CComBSTR* h, ATL.CComBSTR* src)
	{
		char* value;
		uint source = (uint)(*(int*)src);
		if (source == 0U)
		{
			value = null;
		}
		else
		{
			value = SysAllocStringByteLen((sbyte*)source, SysStringByteLen((char*)source));
		}
		*(int*)h = (int)value;
		// A null result counts as failure only when the source was non-null; the null is already
		// stored when agi receives the failure code.
		if (*(int*)src != 0 && value == null)
		{
			agi(-2147024882);
		}
		return h;
	}

	/// <summary>
	/// Returns a new copy for the caller to own, or null when the wrapper holds none; the wrapper
	/// keeps its own string.
	/// </summary>
	internal static unsafe char* CopyBstr(ATL.CComBSTR* h)
	{
		uint source = (uint)(*(int*)h);
		if (source == 0U)
		{
			return null;
		}
		return SysAllocStringByteLen((sbyte*)source, SysStringByteLen((char*)source));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool BstrIsNull(ATL.CComBSTR* h)
	{
		return *(int*)h == 0;
	}

	/// <summary>
	/// Writes 0 into the leading 16-bit type tag before VariantCopy, so the destination holds
	/// nothing for the copy to clear first. On failure the tag becomes 10 and the HRESULT goes to
	/// byte 8 before agi is called, so the destination still holds a defined value.
	/// </summary>
	[SpecialName]
	internal static unsafe ATL.CComVariant* AssignVariant(ATL.CComVariant* h, ATL.CComVariant* varSrc)
	{
		*(short*)h = 0;
		int hr = VariantCopy((tagVARIANT*)h, (tagVARIANT*)varSrc);
		if (hr < 0)
		{
			*(short*)h = 10;
			*(int*)((byte*)h + 8) = hr;
			agi(hr);
		}
		return h;
	}

	internal static unsafe int CopyVariant(ATL.CComVariant* h, tagVARIANT* pSrc)
	{
		return VariantCopy((tagVARIANT*)h, pSrc);
	}

	/// <summary>
	/// Unlike AssignVariant, the tag is not cleared first, so VariantCopy receives the destination
	/// as it stands; failure is recorded the same way.
	/// </summary>
	internal static unsafe void InternalCopyVariant(ATL.CComVariant* h, tagVARIANT* pSrc)
	{
		int hr = VariantCopy((tagVARIANT*)h, pSrc);
		if (hr < 0)
		{
			*(short*)h = 10;
			*(int*)((byte*)h + 8) = hr;
			agi(hr);
		}
	}

	/// <summary>
	/// Transfers ownership: it reads h's handle, zeroes h, then stores the value in p, so afterward
	/// only p holds it. Because the store comes last, assigning an object to itself keeps the
	/// handle.
	/// </summary>
	[SpecialName]
	internal static unsafe ATL.CHandle* AssignHandle(ATL.CHandle* p, ATL.CHandle* h)
	{
		int value = *(int*)h;
		*(int*)h = 0;
		*(int*)p = value;
		return p;
	}

	internal static unsafe void AttachHandle(ATL.CHandle* p, void* h)
	{
		*(int*)p = (int)h;
	}

	/// <summary>
	/// Gives the handle to the caller and leaves the wrapper holding 0.
	/// </summary>
	internal static unsafe void* DetachHandle(ATL.CHandle* h)
	{
		int value = *(int*)h;
		*(int*)h = 0;
		return (void*)value;
	}

	internal static unsafe ATL.CAtlReleaseManagedClassFactories* InitReleaseManagedClassFactories(ATL.CAtlReleaseManagedClassFactories* h)
	{
		return h;
	}

	internal static unsafe void RegisterReleaseManagedClassFactories()
	{
		_atexit_m((delegate*<void>)(&aig));
	}

	/// <summary>
	/// Moves the key handle from key to h and clears the second and third fields of both objects.
	/// The handle is written to h last, so self-assignment keeps it.
	/// </summary>
	[SpecialName]
	internal static unsafe ATL.CRegKey* AssignRegKey(ATL.CRegKey* h, ATL.CRegKey* key)
	{
		int result = *(int*)key;
		*(int*)key = 0;
		*(int*)((byte*)key + 4) = 0;
		*(int*)((byte*)key + 8) = 0;
		*(int*)h = result;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		return h;
	}

	internal static unsafe HKEY__* DetachRegKey(ATL.CRegKey* h)
	{
		int result = *(int*)h;
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		return (HKEY__*)result;
	}

	/// <summary>
	/// Stores hKey and resets the other two fields to 0; a handle already held by h is simply
	/// replaced.
	/// </summary>
	internal static unsafe void AttachRegKey(ATL.CRegKey* h, HKEY__* hKey)
	{
		*(int*)h = (int)hKey;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
	}

	[SpecialName]
	internal static unsafe std._Exception_ptr* AssignExceptionPtr(std._Exception_ptr* h, std._Exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy((void*)h, (void*)_Rhs);
		return h;
	}

	[SpecialName]
	internal static unsafe std.ff* AssignStdAllocator(std.ff* h, std.ff* p)
	{
		return h;
	}

	/// <summary>
	/// Stores p in the first field and builds an empty HWND vector at byte 4 by zeroing its three
	/// pointers, the same state InitHwndVector creates.
	/// </summary>
	internal static unsafe EnumWindowsCallbackArgs* InitEnumWindowsArgs(EnumWindowsCallbackArgs* h, uint p)
	{
		*(int*)h = (int)p;
		std.cv* windows = (std.cv*)((byte*)h + 4);
		*(int*)windows = 0;
		*(int*)((byte*)windows + 4) = 0;
		*(int*)((byte*)windows + 8) = 0;
		return h;
	}

	internal static void InitOsVersion()
	{
		vf = QueryOsVersion();
	}

	/// <summary>
	/// An HWND vector is three 4-byte pointers: byte 0 the first element, byte 4 one past the last,
	/// byte 8 the end of the allocation. All three zero means empty with no storage.
	/// </summary>
	internal static unsafe std.cv* InitHwndVector(std.cv* h)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		return h;
	}

	/// <summary>
	/// Orphans iterators, then frees the storage when there is any; all three pointers end at 0.
	/// DestroyHwndVector repeats these steps exactly.
	/// </summary>
	internal static unsafe void TidyHwndVector(std.cv* h)
	{
		if (*(int*)h != 0)
		{
			OrphanVectorIterators((std._Container_base0*)h);
			delete((void*)*(int*)h);
		}
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
	}

	/// <summary>
	/// Appends one HWND, calling ajm to grow the storage first when the last pointer has reached
	/// the allocation end.
	/// </summary>
	internal static unsafe void HwndVectorPushBack(std.cv* h, HWND__** _Val)
	{
		uint last = (uint)(*(int*)((byte*)h + 4));
		// _Val may point at an element of this same vector, and growing can move the storage. That
		// case records the element's index first and reads the source from the current storage
		// afterward. Example: first at 0x1000 and _Val at 0x1008 give index 2, read back from
		// first + 8.
		bool inside = (uint)_Val < last && (uint)(*(int*)h) <= (uint)_Val;
		if (inside)
		{
			int index = ((int)_Val - *(int*)h) >> 2;
			if ((int)last == *(int*)((byte*)h + 8))
			{
				ajm(h, 1U);
			}
			HWND__** source = (HWND__**)(index * 4 + *(int*)h);
			HWND__** dest = (HWND__**)(*(int*)((byte*)h + 4));
			bool constructed = false;
			try
			{
				if (dest != null)
				{
					*(int*)dest = *(int*)source;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)dest, (void*)dest);
				}
			}
			*(int*)((byte*)h + 4) = *(int*)((byte*)h + 4) + 4;
			return;
		}
		// A value outside the vector stays where it is when the vector grows, so it is read
		// directly.
		if ((int)last == *(int*)((byte*)h + 8))
		{
			ajm(h, 1U);
		}
		void* slot = (void*)(*(int*)((byte*)h + 4));
		bool done = false;
		try
		{
			if (slot != null)
			{
				*(int*)slot = *(int*)_Val;
			}
			done = true;
		}
		finally
		{
			if (!done)
			{
				delete(slot, slot);
			}
		}
		*(int*)((byte*)h + 4) = *(int*)((byte*)h + 4) + 4;
	}

	/// <summary>
	/// Counts characters up to the terminator, giving 0 for a null pointer or an empty string, and
	/// passes pointer and count to akf. Example: "abc" stops at the terminator with length 3.
	/// AssignString, SetString and StringLength count the same way.
	/// </summary>
	internal static unsafe ATL.lg* AssignChars(ATL.lg* h, char* pszSrc)
	{
		int length;
		if (pszSrc == null)
		{
			length = 0;
		}
		else
		{
			char* ptr = pszSrc;
			if (*pszSrc != 0)
			{
				do
				{
					ptr++;
				}
				while (*ptr != 0);
			}
			length = (int)(ptr - pszSrc);
		}
		akf((ATL.lh*)h, pszSrc, length);
		return h;
	}

	/// <summary>
	/// Treats pv as a resource ID only when it is non-null and its upper 16 bits are zero; a real
	/// string pointer fails this test and the method returns false. Example: pv = 123 loads string
	/// 123. It returns true for any ID, even when alz finds no module and nothing is loaded.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool LoadStringFromResourceId(ATL.lg* h, void* pv)
	{
		bool loaded = false;
		if (pv != null && ((nint)pv & -65536) == 0)
		{
			uint id = (ushort)(nint)pv;
			HINSTANCE__* instance = alz(id, 0);
			if (instance != null)
			{
				ajs(h, instance, id);
			}
			loaded = true;
		}
		return loaded;
	}

	internal static unsafe char* GetStringPointer(ATL.lh* h)
	{
		return (char*)*(int*)h;
	}

	internal static unsafe std.le* HwndVectorBegin(std.cv* h, std.le* p)
	{
		*(int*)p = *(int*)h;
		return p;
	}

	internal static unsafe std.le* HwndVectorEnd(std.cv* h, std.le* p)
	{
		*(int*)p = *(int*)((byte*)h + 4);
		return p;
	}

	/// <summary>
	/// The byte span (last - first) &gt;&gt; 2 gives the element count, so 12 bytes are 3 HWNDs;
	/// HwndVectorCapacity uses the allocation end the same way.
	/// </summary>
	internal static unsafe uint HwndVectorSize(std.cv* h)
	{
		return (uint)(*(int*)((byte*)h + 4) - *(int*)h >> 2);
	}

	/// <summary>
	/// True when _Ptr lies in [first, last), compared as unsigned 32-bit addresses; an empty vector
	/// contains nothing.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HwndVectorInside(std.cv* h, HWND__** _Ptr)
	{
		return (uint)_Ptr < (uint)(*(int*)((byte*)h + 4)) && (uint)(*(int*)h) <= (uint)_Ptr;
	}

	internal static unsafe void DestroyHwndVector(std.cv* h)
	{
		if (*(int*)h != 0)
		{
			OrphanVectorIterators((std._Container_base0*)h);
			delete((void*)*(int*)h);
		}
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
	}

	internal static unsafe void DestroyHwndRange(std.cv* h, HWND__** p, HWND__** t)
	{
	}

	internal static unsafe std.cy* InitHwndVectorValue(std.cy* h, std.cw* _Al)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		return h;
	}

	internal static unsafe void DestroyHwndVectorValue(std.cy* h)
	{
	}

	internal static unsafe std.cw* InitHwndAllocator(std.cw* h)
	{
		return h;
	}

	/// <summary>
	/// Returns 0 when alz finds no module for nID, otherwise ajs's result.
	/// </summary>
	internal static unsafe int LoadStringById(ATL.lg* h, uint nID)
	{
		HINSTANCE__* instance = alz(nID, 0);
		int result;
		if (instance == null)
		{
			result = 0;
		}
		else
		{
			result = ajs(h, instance, nID);
		}
		return result;
	}

	internal static unsafe ATL.lh* AssignString(ATL.lh* h, char* pszSrc)
	{
		int length;
		if (pszSrc == null)
		{
			length = 0;
		}
		else
		{
			char* ptr = pszSrc;
			if (*pszSrc != 0)
			{
				do
				{
					ptr++;
				}
				while (*ptr != 0);
			}
			length = (int)(ptr - pszSrc);
		}
		akf(h, pszSrc, length);
		return h;
	}

	/// <summary>
	/// Character data starts 16 bytes after the CStringData header, so the string stores header +
	/// 16; GetStringData subtracts 16, undoing this exactly.
	/// </summary>
	internal static unsafe void AttachStringData(ATL.lh* h, ATL.CStringData* pData)
	{
		*(int*)h = (int)((byte*)pData + 16);
	}

	internal static unsafe ATL.CStringData* GetStringData(ATL.lh* h)
	{
		return (ATL.CStringData*)(*(int*)h - 16);
	}

	internal static unsafe uint HwndVectorCapacity(std.cv* h)
	{
		return (uint)(*(int*)((byte*)h + 8) - *(int*)h >> 2);
	}

	internal static unsafe uint HwndVectorMaxSize(std.cv* h)
	{
		return 1073741823U;
	}

	internal static unsafe void DestroyHwndElements(std.cv* h, HWND__** _First, HWND__** _Last)
	{
	}

	/// <summary>
	/// Proposes capacity plus half unless that would pass 1073741823 elements, in which case the
	/// proposal is 0; the result is never below _Count. Example: capacity 10 gives 15, so _Count 12
	/// gets 15 and _Count 20 gets 20; capacity 0 gives 0, so the request itself is used.
	/// </summary>
	internal static unsafe uint HwndVectorGrowTo(std.cv* h, uint _Count)
	{
		uint capacity = (uint)(*(int*)((byte*)h + 8) - *(int*)h >> 2);
		uint half = capacity >> 1;
		uint grown;
		// Comparing limit - half with capacity decides the limit case without computing capacity +
		// half, so the sum cannot overflow.
		if (1073741823U - half < capacity)
		{
			grown = 0U;
		}
		else
		{
			grown = half + capacity;
		}
		uint result = grown;
		if (grown < _Count)
		{
			result = _Count;
		}
		return result;
	}

	internal static unsafe void DeallocateHwnds(std.cw* h, HWND__** _Ptr, uint count)
	{
		delete((void*)_Ptr);
	}

	internal static unsafe HWND__** AllocateHwnds(std.cw* h, uint _Count)
	{
		return alb(_Count, null);
	}

	internal static unsafe std.le* InitHwndIterator(std.le* h, HWND__** _Parg, std._Container_base0* _Pvector)
	{
		*(int*)h = (int)_Parg;
		return h;
	}

	internal static unsafe void SetString(ATL.lh* h, char* pszSrc)
	{
		int length;
		if (pszSrc == null)
		{
			length = 0;
		}
		else
		{
			char* ptr = pszSrc;
			if (*pszSrc != 0)
			{
				do
				{
					ptr++;
				}
				while (*ptr != 0);
			}
			length = (int)(ptr - pszSrc);
		}
		akf(h, pszSrc, length);
	}

	internal static unsafe uint HwndAllocatorMaxSize(std.cw* h)
	{
		return 1073741823U;
	}

	internal static unsafe HINSTANCE__* FindResourceInstance(uint nID)
	{
		return alz(nID, 0);
	}

	/// <summary>
	/// Returns a writable buffer of at least nMinBufferLength characters. PrepareWriteCore copies
	/// or grows the data when needed; a negative length first goes to agi with a failure code.
	/// </summary>
	internal static unsafe char* GetBuffer(ATL.lh* h, int nMinBufferLength)
	{
		if (nMinBufferLength < 0)
		{
			agi(-2147024809);
		}
		ATL.CStringData* data = (ATL.CStringData*)(*(int*)h - 16);
		// The header 16 bytes before the characters holds the length at 4, the allocation at 8 and
		// the reference count at 12. The OR is negative when either term is: a count above 1 or an
		// allocation shorter than requested. Example: count 1, allocation 50, request 60 gives 0 |
		// -10, so PrepareWriteCore runs; a locked count of -1 gives 2 and does not trigger it
		// alone.
		if ((1 - *(int*)((byte*)data + 12) | *(int*)((byte*)data + 8) - nMinBufferLength) < 0)
		{
			PrepareWriteCore(h, nMinBufferLength);
		}
		return (char*)*(int*)h;
	}

	internal static unsafe int StringLength(char* psz)
	{
		if (psz == null)
		{
			return 0;
		}
		char* ptr = psz;
		if (*psz != 0)
		{
			do
			{
				ptr++;
			}
			while (*ptr != 0);
		}
		return (int)(ptr - psz);
	}

	/// <summary>
	/// Lengths are in characters; shifting left by 1 turns them into the byte counts memcpy_s
	/// takes. MoveChars does the same with memmove_s, which allows overlapping ranges.
	/// </summary>
	internal static unsafe void CopyChars(char* pchDest, uint nDestLen, char* pchSrc, int nChars)
	{
		memcpy_s((void*)pchDest, nDestLen << 1, (void*)pchSrc, (uint)(nChars << 1));
	}

	internal static unsafe void MoveChars(char* pchDest, uint nDestLen, char* pchSrc, int nChars)
	{
		memmove_s((void*)pchDest, nDestLen << 1, (void*)pchSrc, (uint)(nChars << 1));
	}

	/// <summary>
	/// Same check as GetBuffer, then returns the character pointer, which may now point at new
	/// storage.
	/// </summary>
	internal static unsafe char* PrepareWrite(ATL.lh* h, int nLength)
	{
		if (nLength < 0)
		{
			agi(-2147024809);
		}
		ATL.CStringData* data = (ATL.CStringData*)(*(int*)h - 16);
		if ((1 - *(int*)((byte*)data + 12) | *(int*)((byte*)data + 8) - nLength) < 0)
		{
			PrepareWriteCore(h, nLength);
		}
		return (char*)*(int*)h;
	}

	/// <summary>
	/// Never shrinks: the request is first raised to the current length. A shared buffer (count
	/// above 1) goes to aks with that length; otherwise akt receives a larger length only when the
	/// allocation is too small.
	/// </summary>
	internal static unsafe void PrepareWriteCore(ATL.lh* h, int nLength)
	{
		ATL.CStringData* data = (ATL.CStringData*)(*(int*)h - 16);
		int length = *(int*)((byte*)data + 4);
		if (length > nLength)
		{
			nLength = length;
		}
		if (*(int*)((byte*)data + 12) > 1)
		{
			aks(h, nLength);
			return;
		}
		int allocLength = *(int*)((byte*)data + 8);
		if (allocLength < nLength)
		{
			int newLength = allocLength;
			// Up to 1073741824 characters the allocation grows by half; above that it grows by a
			// fixed 1048576. The result is never less than the request. Example: allocation 100
			// with request 120 gives 150, and request 200 gives 200.
			if (newLength > 1073741824)
			{
				newLength += 1048576;
			}
			else
			{
				newLength = newLength / 2 + newLength;
			}
			if (newLength < nLength)
			{
				newLength = nLength;
			}
			akt(h, newLength);
		}
	}

	internal static void ThrowMemoryException()
	{
		agi(-2147024882);
	}

	/// <summary>
	/// The allocator passed on is the object at byte 12 of the vector, right after its three
	/// pointers.
	/// </summary>
	internal static unsafe HWND__** HwndVectorCopyRange(std.cv* h, std.le _First, std.le _Last, HWND__** _Ptr)
	{
		return all(_First, _Last, _Ptr, (std.cw*)((byte*)h + 12), default(std._Nonscalar_ptr_iterator_tag));
	}

	internal static unsafe HWND__** AddressOfHwnd(HWND__** _Val)
	{
		return _Val;
	}

	internal static unsafe void ConstructHwnd(std.cw* _Alval, HWND__** _Pdest, HWND__** _Src)
	{
		bool constructed = false;
		try
		{
			if (_Pdest != null)
			{
				*(int*)_Pdest = *(int*)_Src;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)_Pdest, (void*)_Pdest);
			}
		}
	}

	internal static unsafe void ConstructHwndSlot(std.cw* _Alval, HWND__** _Pdest, HWND__** _Src)
	{
		bool constructed = false;
		try
		{
			if (_Pdest != null)
			{
				*(int*)_Pdest = *(int*)_Src;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)_Pdest, (void*)_Pdest);
			}
		}
	}

	/// <summary>
	/// Moves a block of 4-byte HWNDs with memmove, which allows overlapping ranges, and returns the
	/// end of the copied block.
	/// </summary>
	internal static unsafe HWND__** HwndVectorMove(std.cv* h, HWND__** _First, HWND__** _Last, HWND__** _Ptr)
	{
		uint count = (uint)(int)(((byte*)_Last - (byte*)_First >> 2) * 4);
		return (HWND__**)((byte*)memmove((void*)_Ptr, (void*)_First, count) + (int)count);
	}

	internal static unsafe void DestroyHwnds(HWND__** _First, HWND__** _Last, std.cw* _Al)
	{
	}

	internal static unsafe void ConstructHwndAt(std.cw* h, HWND__** _Ptr, HWND__** _Val)
	{
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_Val;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)_Ptr, (void*)_Ptr);
			}
		}
	}

	internal static unsafe HWND__** UninitializedCopyHwnds(std.le _First, std.le _Last, HWND__** _Dest, std.cw* _Al)
	{
		return all(_First, _Last, _Dest, _Al, default(std._Nonscalar_ptr_iterator_tag));
	}

	internal static unsafe HWND__** ForwardHwnd(HWND__** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void ConstructHwndValue(std.cw* h, HWND__** _Ptr, HWND__** _Val)
	{
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_Val;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)_Ptr, (void*)_Ptr);
			}
		}
	}

	internal static unsafe HWND__** MoveHwnd(HWND__** _Arg)
	{
		return _Arg;
	}

	internal static unsafe HWND__** CopyHwnds(HWND__** _First, HWND__** _Last, HWND__** _Dest, std.cw* _Al)
	{
		uint count = (uint)(int)(((byte*)_Last - (byte*)_First >> 2) * 4);
		return (HWND__**)((byte*)memmove((void*)_Dest, (void*)_First, count) + (int)count);
	}

	internal static unsafe std._Scalar_ptr_iterator_tag HwndIteratorCategory(HWND__** h, HWND__** p)
	{
		return default(std._Scalar_ptr_iterator_tag);
	}

	internal static unsafe void DestroyHwnds(HWND__** _First, HWND__** _Last, std.cw* _Al, std._Scalar_ptr_iterator_tag category)
	{
	}

	internal static unsafe void ConstructHwndPointer(HWND__** _Ptr, HWND__** _Val)
	{
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_Val;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)_Ptr, (void*)_Ptr);
			}
		}
	}

	internal static unsafe std._Nonscalar_ptr_iterator_tag HwndIteratorTag(std.le* h, HWND__*** p)
	{
		return default(std._Nonscalar_ptr_iterator_tag);
	}

	internal static unsafe HWND__** NullHwnd(HWND__** h)
	{
		return null;
	}

	internal static unsafe HWND__** CopyHwndsScalar(HWND__** _First, HWND__** _Last, HWND__** _Dest, std.cw* allocator, HWND__** value, std._Scalar_ptr_iterator_tag category)
	{
		uint count = (uint)(int)(((byte*)_Last - (byte*)_First >> 2) * 4);
		return (HWND__**)((byte*)memmove((void*)_Dest, (void*)_First, count) + (int)count);
	}

	internal static unsafe HWND__** DereferenceHwndIterator(std.le* h)
	{
		return (HWND__**)*(int*)h;
	}

	/// <summary>
	/// Advances by one 4-byte HWND slot; equality tests compare only this address.
	/// </summary>
	internal static unsafe std.le* IncrementHwndIterator(std.le* h)
	{
		*(int*)h = *(int*)h + 4;
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HwndIteratorNotEquals(std.le* h, std.le* _Right)
	{
		return *(int*)h != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HwndIteratorEquals(std.le* h, std.le* _Right)
	{
		return *(int*)h == *(int*)_Right;
	}

	internal static unsafe void CopyHwndIterator(std.le* h, std.le* p)
	{
	}

	internal static unsafe void DestroyHwndSlot(std.cw* _Alval, HWND__** _Pdest)
	{
	}

	internal static unsafe void DestroyHwndAt(std.cw* h, HWND__** _Ptr)
	{
	}

	internal static unsafe void DestroyHwnd(HWND__** _Ptr)
	{
	}

	/// <summary>
	/// A count above 1 means shared and a negative count means locked, so counts of 0 and 1 are
	/// neither.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringDataIsShared(ATL.CStringData* h)
	{
		return *(int*)((byte*)h + 12) > 1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StringDataIsLocked(ATL.CStringData* h)
	{
		return *(int*)((byte*)h + 12) < 0;
	}

	/// <summary>
	/// Strings are found in blocks named (id &gt;&gt; 4) + 1, so each block covers 16 consecutive
	/// ids. Example: id 35 gives 35 &gt;&gt; 4 = 2, so block 3. Both integers are passed as
	/// pointer-sized values rather than string pointers. A missing block returns null; otherwise
	/// ame gets the block and the id.
	/// </summary>
	internal static unsafe ATL.ATLSTRINGRESOURCEIMAGE* FindStringResourceImage(HINSTANCE__* hInstance, uint id, ushort wLanguage)
	{
		HRSRC__* resource = FindResourceExW(hInstance, (char*)6, (char*)(ushort)((id >> 4) + 1U), wLanguage);
		if (resource == null)
		{
			return null;
		}
		return ame(hInstance, resource, id);
	}

	internal static unsafe int GetStringLength(char* pszSrc)
	{
		char* ptr = pszSrc;
		if (*pszSrc != 0)
		{
			do
			{
				ptr++;
			}
			while (*ptr != 0);
		}
		return (int)(ptr - pszSrc);
	}

	/// <summary>
	/// Routes a CRT-style error code: 0 and 80 pass through unchanged, 12, 22 and 34 are passed to
	/// agi with fixed failure codes, and any other value is passed to agi with 0 returned.
	/// </summary>
	internal static int AtlCrtErrorCheck(int nError)
	{
		switch (nError)
		{
		case 0:
		case 80:
			return nError;
		// For 12, agi is called with two codes in turn, then the original value is returned.
		case 12:
			agi(-2147024882);
			agi(-2147024809);
			return nError;
		case 22:
		case 34:
			agi(-2147024809);
			return nError;
		default:
			agi(-2147467259);
			return 0;
		}
	}

	/// <summary>
	/// Copies _N characters into a destination that holds _N1 characters and handles wmemcpy_s's
	/// return in the same cases as AtlCrtErrorCheck. Each case passes its codes to agi in the order
	/// written.
	/// </summary>
	internal static unsafe void CheckedWmemcpy(char* _S1, uint _N1, char* _S2, uint _N)
	{
		switch (wmemcpy_s(_S1, _N1, _S2, _N))
		{
		case 0:
		case 80:
			return;
		case 12:
			agi(-2147024882);
			agi(-2147024809);
			agi(-2147467259);
			return;
		case 22:
		case 34:
			agi(-2147024809);
			agi(-2147467259);
			return;
		default:
			agi(-2147467259);
			return;
		}
	}

	internal static unsafe void CopyString(char* pszDest, int nDestLength, char* pszSrc, int nSrcLength)
	{
		// -1 means measure the source and include the terminator. Example: "abc" gives 3 + 1 = 4
		// characters, so the terminator is copied as well.
		if (nSrcLength == -1)
		{
			char* ptr = pszSrc;
			if (*pszSrc != 0)
			{
				do
				{
					ptr++;
				}
				while (*ptr != 0);
			}
			nSrcLength = (int)(ptr - pszSrc) + 1;
		}
		switch (wmemcpy_s(pszDest, (uint)nDestLength, pszSrc, (uint)nSrcLength))
		{
		case 0:
		case 80:
			return;
		case 12:
			agi(-2147024882);
			agi(-2147024809);
			agi(-2147467259);
			return;
		case 22:
		case 34:
			agi(-2147024809);
			agi(-2147467259);
			return;
		default:
			agi(-2147467259);
			return;
		}
	}

	internal static unsafe int GetStringLength(char* pszSrc, int nLength)
	{
		return nLength;
	}

	/// <summary>
	/// Same block arithmetic, without a language. FindResourceW takes the name before the type, so
	/// the argument order is reversed from FindResourceExW above.
	/// </summary>
	internal static unsafe ATL.ATLSTRINGRESOURCEIMAGE* FindStringResourceImage(HINSTANCE__* hInstance, uint id)
	{
		HRSRC__* resource = FindResourceW(hInstance, (char*)(ushort)((id >> 4) + 1U), (char*)6);
		if (resource == null)
		{
			return null;
		}
		return ame(hInstance, resource, id);
	}

	internal static unsafe void AdoptIteratorContainer(std._Iterator_base0* h, void* p)
	{
	}

	internal static unsafe void* GetStringDataPointer(ATL.CStringData* h)
	{
		return (byte*)h + 16;
	}

	internal static unsafe char* FindSubstring(char* pszBlock, char* pszMatch)
	{
		return wcsstr(pszBlock, pszMatch);
	}

	internal static unsafe int GetClassName(HWND__* hWnd, char* lpClassName, int nMaxCount)
	{
		return GetClassNameW(hWnd, lpClassName, nMaxCount);
	}

	/// <summary>
	/// __native_dllmain_reason uses uint.MaxValue to mean no reason recorded; these helpers test it
	/// for that value, 1 or 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasNativeDllMainReason()
	{
		return __native_dllmain_reason != uint.MaxValue;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsProcessAttach()
	{
		return __native_dllmain_reason == 1U;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsProcessDetach()
	{
		return __native_dllmain_reason == 0U;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasNativeVcclritReason()
	{
		return __native_vcclrit_reason != uint.MaxValue;
	}

	/// <summary>
	/// Returns false only when a reason of 1 or 0 is recorded and no vcclrit reason is; every other
	/// combination gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainSafe()
	{
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		return __native_dllmain_reason != 1U && __native_dllmain_reason != 0U;
	}

	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
	{
		throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new b.ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new b.ModuleLoadException(errorMessage, innerException);
	}

	internal static void RegisterModuleUninitializer(EventHandler handler)
	{
		b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Rebuilds a System.Guid from the native layout: a 4-byte field at 0, 2-byte fields at 4 and
	/// 6, and eight single bytes at 8 to 15, read in machine byte order.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Guid ToGuid(_GUID* guid)
	{
		Guid result = new Guid((int)(*(uint*)guid), *(short*)((byte*)guid + 4), *(short*)((byte*)guid + 6), *(byte*)((byte*)guid + 8), *(byte*)((byte*)guid + 9), *(byte*)((byte*)guid + 10), *(byte*)((byte*)guid + 11), *(byte*)((byte*)guid + 12), *(byte*)((byte*)guid + 13), *(byte*)((byte*)guid + 14), *(byte*)((byte*)guid + 15));
		return result;
	}

	[SecuritySafeCritical]
	internal static unsafe int DefaultDomainCallback(void* cookie)
	{
		GC.KeepAlive(2147483647);
		return 0;
	}

	/// <summary>
	/// True when amv() holds and wa is false, or when amw() holds, wc is false and native startup
	/// is still __uninitialized.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	[SecuritySafeCritical]
	internal static bool IsInitializationRequired()
	{
		return amv() && !wa || amw() && !wc && __native_startup_state == __enative_startup_state.__uninitialized;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool GetInitializationFlag()
	{
		return wb;
	}

	internal static void ResetInitialized()
	{
		initialized = 0;
	}

	internal static void ResetUninitialized()
	{
		uninitialized = 0;
	}

	internal static void ResetIsDefaultDomain()
	{
		isDefaultDomain = false;
	}

	internal static void ResetInitializedPerProcess()
	{
		initializedPerProcess = b.Progress.State.NotInProgress;
	}

	internal static void ResetInitializedNative()
	{
		initializedNative = b.Progress.State.NotInProgress;
	}

	internal static void ResetInitializedPerAppDomain()
	{
		initializedPerAppDomain = b.Progress.State.NotInProgress;
	}

	internal static void ResetInitializedVtables()
	{
		initializedVtables = b.Progress.State.NotInProgress;
	}

	/// <summary>
	/// Stores this stage's message in the language-support GC handle before amz runs, so a failure
	/// is reported with it when a caller reads the handle, as InitializeLanguageSupport's catch
	/// blocks do.
	/// </summary>
	[SecurityCritical]
	internal static unsafe void InitializeDefaultAppDomain(b.LanguageSupport* h)
	{
		SetGcHandleTarget((lk*)h, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		amz();
	}

	/// <summary>
	/// Same pattern as InitializeDefaultAppDomain: the message is set, then DomainUnload is
	/// registered for unload events.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void InitializeUninitializer(b.LanguageSupport* h)
	{
		SetGcHandleTarget((lk*)h, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(new EventHandler(DomainUnload));
	}

	[SecurityCritical]
	internal static void CallAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs the exit callbacks, then, only when wl is set, runs _cexit, returns native startup to
	/// __uninitialized and clears wl. wa and wc are cleared in every case, and 0 is returned.
	/// </summary>
	[SecurityCritical]
	internal static unsafe int ExitCallbackDefaultDomain(void* cookie)
	{
		_exit_callback();
		wa = false;
		if (wl)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			wl = false;
		}
		wc = false;
		return 0;
	}

	/// <summary>
	/// Runs at most once per initialization: Interlocked.Exchange sets uninitialized to 1 and only
	/// the call that saw 0 proceeds.
	/// </summary>
	[SecurityCritical]
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void DomainUnload(object source, EventArgs arguments)
	{
		if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
		{
			// The decrement result is taken before the callbacks run, so this call's own decrement
			// decides whether anr runs; the count reaching 0 means this was the last counted one.
			bool lastDomain = Interlocked.Decrement(ref wd) == 0;
			CallAppExitCallback();
			if (lastDomain)
			{
				anr();
			}
		}
	}

	/// <summary>
	/// Undoes the wd increment of a failed InitializeLanguageSupport with the same steps as
	/// DomainUnload. An exception here is wrapped together with the original failure by
	/// ThrowNestedModuleLoadException, so the caller sees both.
	/// </summary>
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal static unsafe void Cleanup(b.LanguageSupport* h, Exception innerException)
	{
		try
		{
			bool lastDomain = Interlocked.Decrement(ref wd) == 0;
			CallAppExitCallback();
			if (lastDomain)
			{
				anr();
			}
		}
		catch (Exception nestedException)
		{
			ThrowNestedModuleLoadException(innerException, nestedException);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// Allocates the GC handle that holds the stage message; DestroyLanguageSupport frees it.
	/// </summary>
	[SecurityCritical]
	internal static unsafe b.LanguageSupport* InitLanguageSupport(b.LanguageSupport* h)
	{
		InitGcHandle((lk*)h);
		return h;
	}

	[SecurityCritical]
	internal static unsafe void DestroyLanguageSupport(b.LanguageSupport* h)
	{
		FreeGcHandle((lk*)h);
	}

	/// <summary>
	/// Sets the general failure message, counts this initialization in wd, then calls ano. On
	/// failure it undoes the count through Cleanup when the count was taken, then throws a
	/// ModuleLoadException with whatever message the GC handle holds at that moment.
	/// </summary>
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal static unsafe void InitializeLanguageSupport(b.LanguageSupport* h)
	{
		bool counted = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetGcHandleTarget((lk*)h, "The C++ module failed to load.\n");
			// The increment runs in the finally of an empty try inside a constrained region, so a
			// thread abort cannot fall between it and setting counted; Cleanup then undoes exactly
			// the increments that happened.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref wd);
				counted = true;
			}
			ano(h);
		}
		catch (Exception innerException)
		{
			if (counted)
			{
				Cleanup(h, innerException);
			}
			ThrowModuleLoadException(GetGcHandleTarget((lk*)h), innerException);
		}
		catch
		{
			// This catch receives exceptions not derived from System.Exception, so Cleanup and the
			// thrown exception get a null inner exception.
			if (counted)
			{
				Cleanup(h, null);
			}
			ThrowModuleLoadException(GetGcHandleTarget((lk*)h), (Exception)null);
		}
	}

	/// <summary>
	/// Allocates a normal GCHandle with no target and stores its 32-bit value in the first field.
	/// SetGcHandleTarget and GetGcHandleTarget turn it back into a GCHandle, and FreeGcHandle frees
	/// it and zeroes the field; each needs this call first.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe lk* InitGcHandle(lk* h)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(int*)h = (int)handle.ToPointer();
		return h;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeGcHandle(lk* h)
	{
		IntPtr handle = new IntPtr(*(int*)h);
		GCHandle gchandle = (GCHandle)handle;
		gchandle.Free();
		*(int*)h = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe lk* SetGcHandleTarget(lk* h, string t)
	{
		IntPtr handle = new IntPtr(*(int*)h);
		GCHandle gchandle = (GCHandle)handle;
		gchandle.Target = t;
		return h;
	}

	/// <summary>
	/// Casts the target to string, which gives null when no message has been set.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe string GetGcHandleTarget(lk* h)
	{
		IntPtr handle = new IntPtr(*(int*)h);
		GCHandle gchandle = (GCHandle)handle;
		return (string)gchandle.Target;
	}

	/// <summary>
	/// Returns the GCHandle boxed as a ValueType, or null when lockHandle is null, so callers can
	/// tell a missing lock apart.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe ValueType GetLockHandle()
	{
		if (lockHandle != null)
		{
			IntPtr p = new IntPtr(lockHandle);
			return (ValueType)GCHandle.FromIntPtr(p);
		}
		return null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void SetLockHandle(object value)
	{
		lockHandle = null;
		aoe(value);
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLockInitialized()
	{
		return aof() != null;
	}

	/// <summary>
	/// Creates the lock object on first use and resets the count to 0 before incrementing, so a
	/// fresh lock starts at 1. Each AddLockRef pairs with a RemoveLockRef, and aog runs when the
	/// count falls back to 0.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void AddLockRef()
	{
		if (!IsLockInitialized())
		{
			SetLockHandle(new object());
			lockRefCount = 0;
		}
		lockRefCount++;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void RemoveLockRef()
	{
		lockRefCount--;
		if (lockRefCount == 0)
		{
			aog();
		}
	}

	/// <summary>
	/// Enter and Exit use the object returned by aof, so they need an existing lock; TryAcquireLock
	/// and TryReleaseLock check IsLockInitialized first and return false when there is none.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void AcquireLock()
	{
		Monitor.Enter(aof());
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseLock()
	{
		Monitor.Exit(aof());
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryAcquireLock()
	{
		bool result = false;
		if (IsLockInitialized())
		{
			AcquireLock();
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryReleaseLock()
	{
		bool result = false;
		if (IsLockInitialized())
		{
			ReleaseLock();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Adds a reference, creating the lock if needed, and reports whether a lock now exists;
	/// TermLock gives the reference back.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool InitLock()
	{
		AddLockRef();
		return IsLockInitialized();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void TermLock()
	{
		RemoveLockRef();
	}

	/// <summary>
	/// Appends func to an exit table whose begin and end pointers are kept encoded, growing the
	/// table when it is full. The work happens under the shared lock. It returns 0 when func was
	/// stored, and -1 for a null func, a missing lock, or memory running out while growing.
	/// </summary>
	[SecurityCritical]
	internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
	{
		bool flag = true;
		delegate*<void> registered = null;
		if (func == null)
		{
			return -1;
		}
		if (TryAcquireLock() == flag)
		{
			try
			{
				// Both pointers are decoded for use here and encoded again before they are stored
				// back.
				delegate*<void>* begin = (delegate*<void>*)DecodePointer((void*)*(int*)__ponexitbegin_e);
				delegate*<void>* end = (delegate*<void>*)DecodePointer((void*)*(int*)__ponexitend_e);
				int usedBytes = (int)((byte*)end - (byte*)begin);
				// The table is full when the used entries reach the capacity. Example: capacity 32
				// with 32 entries used gives 31 < 32, so it grows; with 31 used, 31 < 31 is false.
				if (*__pexit_list_size - 1U < (uint)usedBytes >> 2)
				{
					try
					{
						// The byte size doubles, but by at most 2048 bytes, and the capacity grows
						// by the matching min(size, 512) entries. Example: 32 entries are 128
						// bytes, which become 256 bytes with capacity 64; at 600 entries the block
						// grows by 2048 bytes and the capacity by 512.
						uint currentBytes = *__pexit_list_size * 4U;
						uint increment;
						if (currentBytes < 2048U)
						{
							increment = currentBytes;
						}
						else
						{
							increment = 2048U;
						}
						IntPtr newSize = new IntPtr((int)(currentBytes + increment));
						IntPtr oldBlock = new IntPtr((void*)begin);
						IntPtr newBlock = Marshal.ReAllocHGlobal(oldBlock, newSize);
						// end is rebuilt from the saved byte offset because the reallocated block
						// may have moved.
						end = (delegate*<void>*)((byte*)newBlock.ToPointer() + usedBytes);
						begin = (delegate*<void>*)newBlock.ToPointer();
						uint listSize = *__pexit_list_size;
						uint growth;
						if (512U < listSize)
						{
							growth = 512U;
						}
						else
						{
							growth = listSize;
						}
						*__pexit_list_size = listSize + growth;
					}
					catch (OutOfMemoryException)
					{
						// If that reallocation fails, a smaller one adds only 16 bytes, room for 4
						// entries. If this also fails, the outer catch leaves registered null and
						// the call returns -1.
						IntPtr newSize = new IntPtr((int)(*__pexit_list_size * 4U + 16U));
						IntPtr oldBlock = new IntPtr((void*)begin);
						IntPtr newBlock = Marshal.ReAllocHGlobal(oldBlock, newSize);
						end = (delegate*<void>*)((byte*)newBlock.ToPointer() + ((byte*)end - (byte*)begin));
						begin = (delegate*<void>*)newBlock.ToPointer();
						*__pexit_list_size = *__pexit_list_size + 4;
					}
				}
				*(int*)end = (int)(void*)func;
				// Moves the end pointer past the entry just written, one 4-byte slot.
				end = (delegate*<void>*)((byte*)end + 4);
				// registered is set only after func is written and the end advanced, so a non-null
				// value means the entry is in the table.
				registered = func;
				*(int*)__ponexitbegin_e = (int)EncodePointer((void*)begin);
				*(int*)__ponexitend_e = (int)EncodePointer((void*)end);
			}
			catch (OutOfMemoryException)
			{
			}
			finally
			{
				// The lock is released whether or not storing succeeded.
				TryReleaseLock();
			}
			if (registered != null)
			{
				return 0;
			}
		}
		return -1;
	}

	/// <summary>
	/// Sets up the process exit table as 128 bytes, or 32 four-byte entries, with begin and end
	/// both at the start and stored encoded. Returns 1 only when InitLock reports a lock; otherwise
	/// it returns 0 and allocates nothing.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		if (InitLock() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			wq = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			wr = wq;
			wp = 32U;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Same setup for the app-domain table, but it returns 1 even when InitLock fails and no table
	/// is created.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe int _initatexit_app_domain()
	{
		bool flag = true;
		if (InitLock() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32U;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetModuleHandle()
	{
		return typeof(b.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer value as a method metadata token of this module, resolves it through
	/// b.ThisModule's module handle, and returns the native entry point given by
	/// GetFunctionPointer.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		return (delegate*<void*>)GetModuleHandle().ResolveMethodHandle((int)(void*)methodToken).GetFunctionPointer().ToPointer();
	}
}
