
/*
 * Name and identifier pair for a token. The parameterless constructor leaves both null, and the
 * two-argument one sets both.
 */
namespace Syteria.Biz.Entity.Remote
{
    /// <summary>
    /// 令牌
    /// </summary>
    public class TokenRM
    {
        /// <summary>
        /// Lets a serializer create an instance and fill the properties afterward.
        /// </summary>
        public TokenRM() { }

        public TokenRM(string tokenName, string identifier)
        {
            this.TokenName = tokenName;
            this.Identifier = identifier;
        }

        /// <summary>
        /// 令牌名称
        /// </summary>
        public string TokenName { get; set; }

        /// <summary>
        /// 标识
        /// </summary>
        public string Identifier { get; set; }
    }
}
