namespace MelnoRio.Powerlink.OpenConfigurator.Exceptions
{
    /// <summary>The plug-in's error code: carries the core's global ErrorCode and compares like it.</summary>
    public struct ErrorCode
    {
        private readonly global::ErrorCode code;

        private ErrorCode(global::ErrorCode code)
        {
            this.code = code;
        }

        public static implicit operator ErrorCode(global::ErrorCode code) => new ErrorCode(code);

        public static implicit operator global::ErrorCode(ErrorCode code) => code.code;

        public static implicit operator int(ErrorCode code) => (int)code.code;

        public override string ToString() => this.code.ToString();
    }
}
