using System.Collections.Generic;

namespace EPSOcomm
{
    /// <summary>
    /// One frame of the slot-module bus: Id is the packed address, IdHuman the decimal one, Fun and
    /// Opt the function and option bytes, Par the payload text.
    /// </summary>
    public class ValnerioFrameObj
    {
        public ValnerioFrameObj(int Id, int IdHuman, int Fun, int Opt, string Par)
        {
            this.Id = Id;
            this.IdHuman = IdHuman;
            this.Fun = Fun;
            this.Opt = Opt;
            this.Par = Par;
        }

        public int Id { get; set; }
        public int IdHuman { get; set; }
        public int Fun { get; set; }
        public int Opt { get; set; }
        public string Par { get; set; }
    }

    /// <summary>
    /// A module's answer to "anything changed": the object numbers that changed, null for none.
    /// </summary>
    public class ValnerioFrameAny
    {
        public int IdHuman { get; set; }
        public List<int> Obj { get; set; }
    }
}
