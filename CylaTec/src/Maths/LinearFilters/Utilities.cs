/*
 * Static helpers for polynomial coefficient vectors used by the linear filters. CheckStability
 * tests a polynomial's coefficients after the constant term with a step-down recursion. The
 * Stabilize overloads call Roots, move small roots outward and rebuild the polynomial, rescaled by
 * its element 0. CheckRoots compares root moduli against a bound, with closed forms for degrees
 * one and two. FrequencyResponse evaluates a weight vector on the unit circle, and Smooth and
 * Compact zero tiny weights and trim trailing zeros.
 */
namespace CylaTec.Maths.LinearFilters{
    using System;
    using Maths;
    using Maths.RealFunctions;
    using Maths.Polynomials;
    public sealed class Utilities{
        /// <summary>
        /// Default threshold for Smooth: weights with magnitude below it become zero.
        /// </summary>
        internal const double g_epsilon = 1.0e-9;
        /// 
        /// This prevents from creating instances
        /// 
        private Utilities(){
        }
        //------------------------------------------------------------------------
        public static bool CheckRoots(IRParametersSet c, double nmax){
            int n=c.Count;
            if (n==0)
                return true;
            // The roots of 1+c0·z are the reciprocals of the zeros of z+c0, so for c0=0.5 the root
            // modulus is 2.
            if (n==1){
                double zero=Math.Abs(c[0]);
                return (1.0/zero>nmax);
            }else if (n==2){
                double a=c[0];
                double b=c[1];
                // Zeros of z²+a·z+b are the reciprocals of the roots of 1+a·z+b·z², so 1/|zero| is
                // a root modulus.
                double delta=a*a-4.0*b;
                if (delta>0.0){
                    delta=Math.Sqrt(delta);
                    double zero1=(-a+delta)/2.0;
                    double zero2=(-a-delta)/2.0;
                    return (1.0/Math.Abs(zero1)>nmax && 1.0/Math.Abs(zero2)>nmax);
                }else if (delta==0.0){
                    // With a double root the reciprocal modulus is 2/|a|.
                    return (2.0/Math.Abs(a)>nmax);
                }else{
                    // Complex zeros share modulus √b, so each root has modulus 1/√b.
                    return (1.0/Math.Sqrt(b)>nmax);
                }
            }
            // Higher degrees build {1, c0, …, c(n−1)} and check its computed roots.
            double[] v=new double[n+1];
            v[0]=1.0;
            for(int i=0;i!=n;++i)
                v[i+1]=c[i];
                
            Polynomial p=Polynomial.Promote(v);
            return CheckRoots(p.Roots(), nmax);
        }
        public static bool CheckRoots(Complex[] roots, double nmax){
            if (roots==null)
                return true;
            for(int i=0;i!=roots.Length;++i){
                double abs=roots[i].Abs();
                // A single root with modulus below nmax fails the check; a null array passes.
                if (abs<nmax)
                    return false;
            }
            return true;
        }
        //------------------------------------------------------------------------
        public static bool Stabilize(Polynomial p, out Polynomial np){
            // Stable or null input is returned unchanged and the result is false.
            if (p!=null && !CheckStability(p)){
                Complex[] roots=p.Roots();
                for(int i=0;i!=roots.Length;++i){
                    Complex root=roots[i];
                    double zero=roots[i].Abs();
                    // Roots inside the unit circle are replaced by their inverses, keeping their
                    // argument.
                    if (zero<1.0)
                        roots[i]=root.Inv();
                }
                np=new Polynomial(roots);
                // Divides by element 0 so that element becomes 1.
                np.Mul(1.0/np[0]);
                return true;
            }else{
                np=p;
                return false;
            }
        }
        public static bool Stabilize(Polynomial p, double rmax, out Polynomial np){
            np=p;
            if (p!=null && p.Degree>0){
                bool any=false;     //  indica si han habido cambios!!
                Complex[] roots=p.Roots();
                for(int i=0;i!=roots.Length;++i){
                    Complex root=roots[i];
                    double zero=roots[i].Abs();
                    // Roots with modulus below 1/rmax are pushed out to exactly 1/rmax with the
                    // same argument: rmax=1.1 and a root of modulus 0.5 give modulus ≈0.909.
                    if (zero<1.0/rmax){
                        roots[i]=root/(zero*rmax);
                        any=true;
                    }
                }
                if (any){
                    np=new Polynomial(roots);
                    np.Mul(1.0/np[0]);
                    return true;
                }
            }
            return false;
        }
        //------------------------------------------------------------------------
        public static bool CheckStability(Polynomial p){
            // Skips the constant coefficient and passes the next Degree coefficients.
            return CheckStability(new RefParametersSet(p.Coefficients, 1,p.Degree));
        }
        public static bool CheckStability(IRParametersSet c){
            int n=c.Count;
            if (n==0)
                return true;
            else if (n==1){
                double coef=Math.Abs(c[0]);
                // A degree-one polynomial is stable when |c0| is below one, with a 1e-9 margin.
                return (coef<1.0-1.0e-9);
            }
            double[] a = new double[n];
            for(int i=0;i!=n;++i)
                a[i]=c[i];
            double[] pn0 = new double[n];
            double[] pn1 = new double[n]; 
            // Each pass takes the last remaining coefficient as reflection coefficient k and fails
            // if |k| reaches one; otherwise it steps down to degree i−1 with
            // a[j]=(a[j]−k·a[i−1−j])/(1−k²).
            for(int i = a.Length-1;  i>=0; i--){
                pn0[i] = a[i]; 
                if(Math.Abs(pn0[i])>=1.0-1.0e-9) 
                    return false; 
                for(int j=0 ; j < i ; j++) 
                    pn1[j] = a[i-j-1]; 
                double pnh = 1.0 - pn0[i]*pn0[i]; 
                for(int j = 0 ; j < i/2 ; j++) { 
                    a[j]    = (a[j]    - pn0[i]*pn1[j]) / pnh; 
                    a[i-j-1]= (a[i-j-1]- pn0[i]*pn1[i-j-1]) / pnh; 
                } 
                // For odd i the middle term pairs with itself: (a−k·a)/(1−k²)=a/(1+k).
                if(i%2!=0) 
                    a[i/2]=pn1[i/2]/(1.0+pn0[i]); 
            } 
            return true;
        }
        //------------------------------------------------------------------------

        /// 
        /// Calcula la respuesta de un vector de coeficientes 
        /// 
        public static Complex FrequencyResponse(double[] c, int lb, double w){
            // e^{i·w·lb} shifts the result so that c[0] sits at position lb.
            Complex e=Complex.Cart(Math.Cos(w*lb), Math.Sin(w*lb));
            double real=Math.Cos(w);
            double img=Math.Sin(w);
            Complex co=Complex.Cart(c[0],0.0);
            int p=c.Length;
            Complex pn=Complex.Cart(1.0, 0.0);
            Complex pu=Complex.Cart(real, img);
            if (p>1){
                co+=pu*c[1];
                for(int i=2;i!=p;++i){
                    // Builds e^{ikw} from the two previous powers with
                    // e^{ikw}=2cos(w)·e^{i(k−1)w}−e^{i(k−2)w}, so the sum is Σ c[k]·e^{ikw};
                    // c={1,1}, lb=0, w=π gives 0.
                    Complex pn1=pu*(2.0*real)-pn;
                    co+=pn1*c[i];
                    pn=pu;
                    pu=pn1;
                }
            }   
            return co*e;
        }
        public static double[] Smooth(double[] data){
            return Smooth(data, g_epsilon, true);
        }

        public static double[] Smooth(double[] data, double epsilon, bool bcompact){
            // Zeroes small entries in place, so the caller's array is changed even when a new
            // array is returned.
            for(int i=0;i!=data.Length;++i){
                if (Math.Abs(data[i])<epsilon)
                    data[i]=0.0;
            }
            if (bcompact)
                return Compact(data);
            else
                return data;
        }
        public static double[] Compact(double[] data){
            int n=data.Length-1;
            // Trims trailing zeros: {1,0,2,0,0} becomes {1,0,2}; the input itself comes back when
            // nothing is trimmed, and null when every entry is zero.
            while(n>=0 && data[n]==0.0)
                --n;
            if (n<0)
                return null;
            else if(n==data.Length-1)
                return data;
            double[] newdata=new double[n+1];
            for(int i=0;i<=n;++i)
                newdata[i]=data[i];
            return newdata;
        }
    }
}
