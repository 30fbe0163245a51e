/*
 * Declares the login-attempt callback, which carries credentials, a username and a failure action.
 */
using System;

namespace LanbeTia.Unity.Mmaf
{
    public delegate void AttemptLoginHandler(string email, string password, string username, Action failHandler);
}
