using UnityEngine;



namespace A
{
	public sealed partial class f
	{
        public static int SELL = 30;
        public static int NORMAL = 5;
        public static int RARE = 8;
        public static int HERO = 6;

		private static A.f mg;
		
	    private System.Collections.Hashtable mh;
		private System.Collections.Hashtable mi;
		private System.Collections.Hashtable mj;
	    private System.Collections.Hashtable mk;
	    private System.Collections.Hashtable ml;
	    private System.Collections.Hashtable mm;
	    private System.Collections.Hashtable mn;
	    private sStatusRate mo;
	    private bool mp;
		
		private sealed class h
		{
			public string nb;
	        public string nc;
		    public int nd;
	        public AttackType ne;
	        public float[] nf;
	        public float[] ng;
	        public float[] nh;
	        public float[] ni;
	        public float[] nj;
	        public bool nk;
	        public bool nl;
	        public bool nm;
	        public bool nn;
		}
		
		private f()
		{
			mh = new System.Collections.Hashtable();
			mi = new System.Collections.Hashtable();
			mj = new System.Collections.Hashtable();
	        mk = new System.Collections.Hashtable();
	        ml = new System.Collections.Hashtable();
	        mm = new System.Collections.Hashtable();
	        mn = new System.Collections.Hashtable();
	        sStatusRate statusRate = default(sStatusRate);
	        A.hi.avq(ref statusRate);
	        this.mo = statusRate;
	        // Called after mo is filled through A.hi.avq. The four status files each load with
	        // their AttackType, and the gold list uses the untyped overload.
	        this.mt();
	        this.mr("text/data/statusDefense.txt", AttackType.Defense);
	        this.mr("text/data/statusAttack.txt", AttackType.Attack);
	        this.mr("text/data/statusComplex.txt", AttackType.Complex);
            this.mr("text/data/statusSupport.txt", AttackType.Support);
            this.mr("text/data/levelUpGoldList.txt");
            this.ms("text/data/TB_M_CHAR_SELL_PRICE.txt");
            this.mu();
		}
		
		/// <summary>
		/// Built on first access. Later accesses return the same instance.
		/// </summary>
		public static f azz
		{
		    get
		    {
		        if(mg == null)
		        {
		            A.f.mg = new A.f();
		        }
		        return A.f.mg;
		    }
		}
	}
}
