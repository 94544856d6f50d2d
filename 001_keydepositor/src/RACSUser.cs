/*
 * Holds one user's record, with id, name, group, mail, box number, key limit and type. Users sort
 * by id in ascending order.
 */
using System;

namespace keydepositor
{
    public class RACSUser : IComparable<RACSUser>
    {
private long _id;		//The Id
        private string _cardCode;	//The card code
        private string _pin;	//The user PIN
        private string _name;	//The user's name
        private bool _fastget;	//Can use F button
	private int _BoxId; //Box Number
	private int _FobLimit; //Key count limiit
        private int _type;
private string _group;
	private string _mail;


public RACSUser(long id, string Name, bool FastGet,
  	int BoxId, int FobLimit, int Type, string Mail)
{
    this._id = id;
    this._name = Name;
// Group here is the property, not a constructor parameter, so _group keeps its value of null until
// it is assigned through the Group property.
this._group = Group;
    this._fastget = FastGet;
this._BoxId = BoxId;
this._FobLimit = FobLimit;
this._type = Type;
this._mail = Mail;
}
public string Group{
    get{ return _group;}
    set{ _group = value;}
}

public string Name{
    get{ return _name;}
    set{ _name = value;}
}
        /// <summary>
        /// ID has no setter, so the id given at construction stays fixed, and CompareTo relies on
        /// it.
        /// </summary>
        public long ID{ get{ return _id;} } 
public bool FastGet{
    get{ return _fastget;}
    set{ _fastget = value;}
}
public int BoxId{
    get{return _BoxId;}
    set{_BoxId = value;}
}
public int FobLimit{
    get{return _FobLimit;}
    set{_FobLimit = value;}
}
public int Type{
    get{return _type;}
    set{_type=value;}
}
public string Mail{
    get{return _mail;}
    set{_mail=value;}
}
	
 	    public int CompareTo(RACSUser other)
            {
                // Ascending order by id, for example 7 sorts before 12.
                return _id.CompareTo(other._id);
            }
    }
}
