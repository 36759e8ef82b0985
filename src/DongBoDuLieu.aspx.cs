/*
 * Copies question types, their questions and each question's answers from a SQL Server database
 * named on the form into this application's store. The source is read through a SqlConnection, and
 * each row is written through the LoaiCauHoiModel, CauHoiModel and TraLoiModel singletons. For
 * each type row, its questions are read and written, and then each question's answers. At the end
 * the page shows how many questions were processed.
 */
using System;
using DRAVATRO.Library.Common;
using DRAVATRO.Bean;
using System.Data;
using System.Data.SqlClient;
using System.Data.Sql;
using DRAVATRO.Model;
using System.Security.Cryptography;
using DRAVATRO.Bean.Data;
using DRAVATRO.Library;
public partial class DongBoDuLieu : BasePage
{
    /// <summary>
    /// Shared helper that runs the ID lookups and converts DataRow values.
    /// </summary>
    Utils ut = new Utils();

    protected override void PageLoad(object sender, EventArgs e)
    {        
    }
    private void LoadData()
    {
    }
    
    protected void btnThoat_Click(object sender, EventArgs e)
    {
        // Leaves the page without syncing anything.
        Response.Redirect(Utils.HomeURL);
    }

    /// <summary>
    /// Builds the source connection from the form, opens it, and walks types, then questions, then
    /// answers. Each level is written before its children so that the children can refer to the
    /// parent's local ID.
    /// </summary>
    protected void btnChapNhan_Click(object sender, EventArgs e)
    {
        int tongCauHoi = 0;
        SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder();
        csb.UserID = txtTenDangNhap.Text.Trim();
        csb.DataSource = txtTenMayChu.Text.Trim();
        csb.InitialCatalog = txtTenCSDL.Text.Trim();
        // The password is taken as typed, while the other fields are trimmed.
        csb.Password = txtMatKhau.Text;
        csb.ConnectTimeout = 90;
        csb.MaxPoolSize = 1000;
        string strConn = csb.ConnectionString;

        SqlConnection conn = new SqlConnection(strConn);
        // If the connection cannot be opened, the error label is set and the method returns before
        // any reading or writing.
        try
        {
            conn.Open();
        }
        catch
        {
            lbThongBao.Text = "Lỗi: Không kết nối được CSDL";
            return;
        }
        
        string strSql = @"SELECT * FROM tblLoaiCauHoi ORDER BY ID";
        SqlDataAdapter da = new SqlDataAdapter(strSql, conn);
        DataTable dt = new DataTable();
        da.Fill(dt);

        //Lap Loai cau hoi
        foreach (DataRow dr in dt.Rows)
        {
            LoaiCauHoiBean bean = new LoaiCauHoiBean();
            // Looks up the source ID in the local table. A result of 0 means the row is not there
            // yet and takes the insert branch.
            bean.Id = ut.fGetID_sql(@"SELECT ID FROM tblLoaiCauHoi WHERE ID=" + Convert.ToInt32(dr["ID"]));

            bean.Ma	= dr["Ma"].ToString();
            bean.Ten = dr["Ten"].ToString();
            bean.NoiDung = dr["NoiDung"].ToString();
            bean.GhiChu = dr["GhiChu"].ToString();
            int id = bean.Id;
            // A new type is inserted under its source ID, and id becomes the ID returned by the
            // insert. An existing type is updated and keeps the ID that was looked up.
            if (id == 0)
            {
                bean.Id = ut.getInt(dr["ID"]);
                id = LoaiCauHoiModel.Instance.InsertLoaiCauHoi(bean);
            }
            else
            {
                LoaiCauHoiModel.Instance.UpdateLoaiCauHoi(bean);
            }

            strSql = @"SELECT * FROM tblCauHoi WHERE IdLoaiCauHoi=@IdLoaiCauHoi";
            da = new SqlDataAdapter(strSql, conn);
            // The child queries filter on the source ID, not on the local id, because they run
            // against the source database.
            da.SelectCommand.Parameters.AddWithValue("@IdLoaiCauHoi", dr["ID"]);
            DataTable dtCH = new DataTable();
            da.Fill(dtCH);
            // Lap cau hoi            
            foreach (DataRow rCH in dtCH.Rows)
            {
                CauHoiBean cBean = new CauHoiBean();
                cBean.Id = ut.fGetID_sql(@"SELECT ID FROM tblCauHoi WHERE ID=" + Convert.ToInt32(rCH["ID"]));

                cBean.IdCachHoi = ut.getInt(rCH["IdCachHoi"]);
                cBean.IdCauHoiCha = ut.getInt(rCH["IdCauHoiCha"]);
                // Links the question to the type's local ID, taken from the insert result or the
                // lookup.
                cBean.IdLoaiCauHoi = id;
                cBean.MultiAnswer = ut.getBool(rCH["MultiAnswer"]);
                cBean.NoiDungCauHoi = ut.getString(rCH["NoiDungCauHoi"]);
                cBean.Ten = ut.getString(rCH["Ten"]);
                cBean.TrangThai = ut.getInt(rCH["TrangThai"]);
                cBean.DaoPhuongAn = ut.getBool(rCH["DaoPhuongAn"]);
                cBean.Diem = ut.getDouble(rCH["Diem"]);
                cBean.DoKho = ut.getDouble(rCH["DoKho"]);
                cBean.GhiChu = ut.getString(rCH["GhiChu"]);
                
                int qId = cBean.Id;
                if (qId == 0)
                {
                    cBean.Id = ut.getInt(rCH["ID"]);
                    qId = CauHoiModel.Instance.InsertCauHoi(cBean);
                    
                }
                else
                {
                    CauHoiModel.Instance.UpdateCauHoi(cBean);
                }

                // Counts every question that was inserted or updated. For example, two types with
                // 3 and 4 questions show 7.
                tongCauHoi++;

                strSql = @"SELECT * FROM tblTraLoi WHERE IdCauHoi=@IdCauHoi";
                da = new SqlDataAdapter(strSql, conn);
                da.SelectCommand.Parameters.AddWithValue("@IdCauHoi", rCH["ID"]);
                DataTable dtTL = new DataTable();
                da.Fill(dtTL);
                // Lap cau tra loi
                foreach (DataRow rTL in dtTL.Rows)
                {
                    TraLoiBean tBean = new TraLoiBean();
                    tBean.Id = ut.fGetID_sql(@"SELECT ID FROM tblTraLoi WHERE ID=" + Convert.ToInt32(rTL["ID"]));
                    tBean.Diem = ut.getDouble(rTL["Diem"]);
                    tBean.GhiChu = ut.getString(rTL["GhiChu"]);
                    // Each answer gets the local ID of its question, set by the insert or update
                    // branch above.
                    tBean.IdCauHoi = qId;
                    tBean.NoiDungTraLoi = ut.getString(rTL["NoiDungTraLoi"]);
                    if (tBean.Id == 0)
                    {
                        tBean.Id = ut.getInt(rTL["ID"]);
                        TraLoiModel.Instance.InsertTraLoi(tBean);
                    }
                    else
                    {
                        TraLoiModel.Instance.UpdateTraLoi(tBean);
                    }
                    
                }
            }
        }
        // Closing happens only after all three levels have been copied.
        conn.Close();

        // Hien thi thong bao
        lbThongBao.Text = string.Format("Tổng số câu hỏi được đồng bộ: {0}", tongCauHoi);
    }

}
