/*
 * Public enumerations of the library: error codes returned by MXNET, protocol and model choices,
 * and two tables keyed by device letters that Module1 reads by member name.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using CrtImplementationDetails;
using SimpleGXCREFNET_x86;
using vc.cppcli.attributes.d;
using vc.cppcli.attributes.e;
using vc.cppcli.attributes.f;
using vc.cppcli.attributes.h;
using vc.cppcli.modopts.d;
using vc.cppcli.modopts.e;
using vc.cppcli.modopts.f;
using vc.cppcli.modopts.h;

namespace SimpleGXC
{
	/// <summary>
	/// These are the codes Module1 returns. Success is NothingErr, 1, and a nonzero PLC end code is
	/// passed back unchanged, outside this list.
	/// </summary>
	public enum enumErrorCode
	{
		NothingErr = 1,
		CloseErr = 2,
		RcvDatErr = 17,
		NoTelegramThreahold = 48,
		OpenErr = 49,
		DevShortErr = 50,
		DevFormatErr = 51,
		SendErr = 52,
		RcvTimeOut = 53,
		RcvErr = 54,
		CPUErrorThreshold = 80,
		_NoDevice = 0x1802002
	}
	public enum enumIsBinary : sbyte
	{
		True = 1,
		False = 0
	}
	public enum enumMCFrame : sbyte
	{
		C2 = 44,
		C3 = 60,
		C4 = 76
	}
	public enum enumMCProtocol : sbyte
	{
		GXSim2 = 2,
		GXSim3 = 4,
		MC3E = 62,
		MC4E = 78,
		MC2F = 47,
		MC3F = 63,
		MC4F = 79,
		MC5F = 95
	}
	public enum enumPLC : sbyte
	{
		GX2 = 1,
		GX3 = 2,
		Q = 3,
		R = 4
	}
	public enum enumQPLC : sbyte
	{
		_Non = 4,
		H = 4,
		J = 1,
		PH = 1,
		PRH = 1,
		UJ = 2,
		U = 2,
		UD = 2,
		UDE = 2,
		UDH = 2,
		UDEH = 2,
		UDV = 3,
		UDPV = 3
	}
	public enum enumRPLC : sbyte
	{
		_Non = 11,
		EN = 12,
		P = 13,
		PSF = 14,
		SF = 15,
		FX5 = 101
	}
	/// <summary>
	/// Member names are the device letters Module1 accepts; 1 means the number after them is
	/// hexadecimal, so W1A is W26.
	/// </summary>
	public enum isHEX : sbyte
	{
		D = 0,
		W = 1,
		TN = 0,
		CN = 0,
		Z = 0,
		ZR = 0,
		R = 0,
		M = 0,
		X = 1,
		Y = 1,
		L = 0,
		B = 1,
		TS = 0,
		TC = 0,
		CS = 0,
		CC = 0,
		V = 0,
		F = 0
	}
	/// <summary>
	/// 1 marks a word device, which SetDevice writes as a word; the names must match isHEX, since
	/// Module1 looks up both by the same letters.
	/// </summary>
	public enum isWORD : sbyte
	{
		D = 1,
		W = 1,
		TN = 1,
		CN = 1,
		Z = 1,
		ZR = 1,
		R = 1,
		M = 0,
		X = 0,
		Y = 0,
		L = 0,
		B = 0,
		TS = 0,
		TC = 0,
		CS = 0,
		CC = 0,
		V = 1,
		F = 1
	}
}
