/*
 * Serializable record of card-token fields, such as card and account numbers, holder names,
 * expiry, store and terminal. dorTokenList adds nothing to dorTokenListBase, and doaTokenList
 * wraps one dorTokenList through doaBase. Every member is a plain auto-property, so the record
 * applies no checks and no defaults of its own.
 */
using MELDADEX.APP.DB;
using System;

namespace MELDADEX.RMS.DB
{
    [Serializable]
    public class dorTokenListBase : dorBase
    {
        public int RECID { get; set; }
        public DateTime TranDate {get;set;}
        public string AccountNumber {get;set;}
        public string CardNumber {get;set;}
        public string Store {get;set;}        
        public string Terminal {get;set;}        
        public string SecureCardData {get;set;}
        public string CardTypeId { get; set; }        
        public int TokenType { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime ExpDate { get; set; }
        public string CardType { get; set; }
        public string ProfileID{ get; set; }
    }

    [Serializable]
    public class dorTokenList : dorTokenListBase
    {
        public dorTokenList() { }
    }

    [Serializable]
    public class doaTokenList : doaBase<dorTokenList>
    {
        public doaTokenList(dorTokenList dor)
            : base(dor)
        { }
    }
}
