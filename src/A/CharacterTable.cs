/*
 * Holds the character data tables as one instance that is built on first use. The private
 * constructor creates every table and fills the status rate from A.DefaultStatusRate. It then
 * loads the character list, the four status files, the level list and the sell prices, and ends
 * with FinishLoading. All of this loading happens inside the first read of instance, so that read
 * pays the whole cost and every later read sees finished tables.
 */
using UnityEngine;



namespace A
{
	public sealed partial class CharacterTable
	{
        public static int SELL = 30;
        public static int NORMAL = 5;
        public static int RARE = 8;
        public static int HERO = 6;

		private static A.CharacterTable instance_;
		
	    /// <summary>
	    /// Non-generic Hashtables, so every value read back comes out as object and needs a cast at
	    /// the point of use.
	    /// </summary>
	    private System.Collections.Hashtable characters_;
		private System.Collections.Hashtable statusLists_;
		private System.Collections.Hashtable levels_;
	    private System.Collections.Hashtable sellPrices_;
	    private System.Collections.Hashtable ml;
	    private System.Collections.Hashtable maxLevelOpened_;
	    private System.Collections.Hashtable extras_;
	    private sStatusRate statusRate_;
	    private bool mp;
		
		/// <summary>
		/// One character's fields grouped as a class; being private and nested, it is only
		/// reachable from CharacterTable's own code.
		/// </summary>
		private sealed class CharacterRow
		{
			public string name;
	        public string resource;
		    public int grade;
	        public AttackType attackType;
	        public float[] nf;
	        public float[] ng;
	        public float[] nh;
	        public float[] ni;
	        public float[] nj;
	        public bool box;
	        public bool tutorial;
	        public bool promotion;
	        public bool pong;
		}
		
		private CharacterTable()
		{
			// Every table exists before any loader runs, so each one is non-null once the
			// constructor returns, even if a file adds nothing to it.
			characters_ = new System.Collections.Hashtable();
			statusLists_ = new System.Collections.Hashtable();
			levels_ = new System.Collections.Hashtable();
	        sellPrices_ = new System.Collections.Hashtable();
	        ml = new System.Collections.Hashtable();
	        maxLevelOpened_ = new System.Collections.Hashtable();
	        extras_ = new System.Collections.Hashtable();
	        sStatusRate statusRate = default(sStatusRate);
	        A.DefaultStatusRate.Set(ref statusRate);
	        this.statusRate_ = statusRate;
	        // Called after statusRate_ is filled through A.DefaultStatusRate.Set. The four status files each load
	        // with their AttackType, then the level list.
	        this.LoadCharacterList();
	        this.LoadStatus("text/data/statusDefense.txt", AttackType.Defense);
	        this.LoadStatus("text/data/statusAttack.txt", AttackType.Attack);
	        this.LoadStatus("text/data/statusComplex.txt", AttackType.Complex);
            this.LoadStatus("text/data/statusSupport.txt", AttackType.Support);
            this.LoadLevelList("text/data/levelUpGoldList.txt");
            this.LoadSellPrices("text/data/TB_M_CHAR_SELL_PRICE.txt");
            // Runs last, after every file above has been read, so it sees all tables as loaded.
            this.FinishLoading();
		}
		
		/// <summary>
		/// Built on first access. Later accesses return the same instance.
		/// </summary>
		public static CharacterTable instance
		{
		    get
		    {
		        // If the constructor throws, instance_ is never assigned and stays null, so the
		        // next read of instance attempts the whole load again.
		        if(instance_ == null)
		        {
		            A.CharacterTable.instance_ = new A.CharacterTable();
		        }
		        return A.CharacterTable.instance_;
		    }
		}
	}
}
