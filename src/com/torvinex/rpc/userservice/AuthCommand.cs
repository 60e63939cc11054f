/*
 * Describes the user service's auth call: method name, the ReqAuth given at construction as
 * request, and RespAuth as the type to decode the answer into.
 */
using System;
using com.torvinex.wolf.commands;
using valvivex;

namespace com.torvinex.rpc.userservice
{
    /// <summary>
    /// Signs in: sends ReqAuth, the answer is a RespAuth.
    /// </summary>
    public class AuthCommand : UserServiceCommand
    {
        public const string MethodName = "auth";

        private readonly ReqAuth request;

        public AuthCommand(ReqAuth request)
        {
            this.request = request;
        }

        protected override string Method
        {
            get { return MethodName; }
        }

        protected override ProtoItem CreateRequest()
        {
            // The same ReqAuth object given to the constructor, not a copy.
            return request;
        }

        protected override Type ResponseType
        {
            get { return typeof(RespAuth); }
        }
    }
}
