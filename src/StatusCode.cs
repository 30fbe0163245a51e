/*
 * Names HTTP status codes by number, so an integer response code casts straight to its member.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Status code.
	/// </summary>
	public enum StatusCode
	{
		/// <summary>
		/// Zero is the enum's default value.
		/// </summary>
		Unknown = 0,
		Ok = 200,
		Created = 201,
		Accepted = 202,
		NoContent = 204,
		PartialContent = 206,
		NotModified = 304,
		BadRequest = 400,
		Unauthorised = 401,
		Maintenance = 403,
		NotFound = 404,
		RequestTimeout = 408,
		Conflict = 409,
		Legal = 451
	}
}
