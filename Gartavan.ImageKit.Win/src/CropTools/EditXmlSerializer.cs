namespace CropTools
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Writes the control's EDIT_OBJECT list to an XML file, and reads such a file back into
    /// LoadedObjects. The writer and reader are fields, so each per-kind Write and Read method
    /// continues from where the caller left the stream. For that reason one instance must not run a
    /// save and a load at the same time. Readers match child elements by name, in any order. The
    /// exceptions are the numbered point and dash keys, which must appear in rising sequence from
    /// 1.
    /// </summary>
    internal class EditXmlSerializer : System.IDisposable
    {
        #region " 초기화 "

        #region "  클래스 생성자, 소멸자  "

        //EditXmlSerializer 인스턴스 생성자
        internal EditXmlSerializer(Gartavan.ImageKit.Win.ImageKit imageKit)
        {
            //ImageKit 컨트롤을 참조하는 포인터를 초기화
            this.imageKit = imageKit;
        }

        /// <summary>
        /// The finalizer has no body, and Dispose suppresses it. Neither of them touches imageKit,
        /// which this class never disposes.
        /// </summary>
        ~EditXmlSerializer()
        {
        }

        #endregion

        #region " DISPOSE "
        //사용하지 않는 리소스 반환을 위한 DISPOSE
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call a no-op. No field is released here. The writer
            // and reader are closed by the finally blocks of WriteDocument and ReadDocument.
            if (disposed) return;
            disposed = true;
        }

        // Dispose 메서드를 호출하여 이 개체에서 사용하는 관리되지 않는 리소스를 모두 해제합니다.
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);  // 이미 수동으로 정리했음을 가비지 수집기에 알립니다. 
        }
        #endregion

        #endregion

        //Dispose 호출 여부
        private bool disposed;

        //ImageKit 컨트롤을 참조하는 포인터 객체 인스턴스 변수
        private Gartavan.ImageKit.Win.ImageKit imageKit;

        //기계에서 읽을 수 있는 객체 파일에서 Write에 사용하는 객체 인스턴스 변수
        private System.Xml.XmlTextWriter writer;

        //기계에서 읽을 수 있는 객체 파일에서 Read에 사용하는 객체 인스턴스 변수
        private System.Xml.XmlTextReader reader;

        //파일에서 읽어들인 EDIT_OBJECT 구조체 List
        internal List<Gartavan.ImageKit.Win.EDIT_OBJECT> LoadedObjects;

        //기계에서 읽을 수 있는 객체 파일 저장에서 이미지 객체일 경우 이미지 파일명을 저장할 List 객체 인스턴스 변수
        private List<string> copiedImagePaths;
        //기계에서 읽을 수 있는 객체 파일 저장에서 이미지 객체의 이미지 파일명과 파일명이 동일한 객체이지만
        //(즉, 같은 폴더가 아닌 다른 폴더의 동일한 파일명) 원본 이미지는 다른 객체이므로 파일명 뒤에
        //숫자를 붙여 중복된 파일명이 발생하지 않도록 파일명을 구성할 List 객체 인스턴스 변수
        private List<string> duplicateFileNames;
        //기계에서 읽을 수 있는 객체 파일 저장에서 같은 이미지 파일명을 가지지만 실제원본 파일은 다른객체인 이미지
        //몇번째 중복인지 카운트할 List 객체 인스턴스 변수
        private List<int> duplicateCounts;

        ///////////기계에서 읽을 수 있는 객체 파일에 변경된 현재의 모든 객체를 Write를 하기 위한 구현/////////////

        //기계에서 읽을 수 있는 객체 파일에 변경된 현재의 모든 객체를 Write를 하기 위한 구현.
        internal bool WriteDocument(string filePath, bool useTempPath)
        {
            // WriteDocument is the save entry point. It returns true only when the whole document
            // was written. On any failure it deletes filePath, sets imageKit.ou to
            // SavedFileNotFound and returns false. The status is set to NoError first, so an
            // earlier failure is not reported for this call.
            imageKit.ou = (Gartavan.ImageKit.Error.NoError);

            //객체 쓰기에 사용하는 객체 수 변수 선언.
            int objectCount;

            //현재의 EDIT_OBJECT 객체 배열
            List<Gartavan.ImageKit.Win.EDIT_OBJECT> objects = imageKit.mz.tx;

            // These three lists are rebuilt on every save. Duplicate numbering of image names
            // therefore starts again for each document and never carries over from an earlier
            // save.
            copiedImagePaths = new List<string>();
            duplicateFileNames = new List<string>();
            duplicateCounts = new List<int>();

            //쓰기 실패 여부
            bool failed = false;

            try
            {
                //개체에 표시할 자료를 포함하는 새 쓰기용 XmlTextWriter를 초기화합니다.
                try
                {
                    // XmlTextWriter creates or truncates filePath at once. The file exists from
                    // this point even if writing later fails, which is why the failure path
                    // deletes it.
                    writer = new System.Xml.XmlTextWriter(filePath, System.Text.Encoding.UTF8);
                }
                catch
                {
                    // When useTempPath is true and filePath cannot be created, the save goes to a
                    // new file in the system temp folder instead, and its path is stored in
                    // imageKit.mz.wg. In temp mode the per-kind writers use wg as the document
                    // location, so images are copied beside this temp file.
                    if (useTempPath == true) //파일을 만들 수 없으면 임시 파일에 기록함.
                    {
                        System.CodeDom.Compiler.TempFileCollection tempFiles = new System.CodeDom.Compiler.TempFileCollection(System.IO.Path.GetTempPath());
                        // AddExtension with keepFile true marks this name to be kept.
                        // TempFileCollection.Delete removes only entries not marked for keeping,
                        // so the Delete after the writer opens leaves this file in place.
                        imageKit.mz.wg = tempFiles.AddExtension(UiStrings.bak(), true);
                        // The writer opens the temp path before Delete runs. From then on, wg is
                        // the only record of where the document went.
                        writer = new System.Xml.XmlTextWriter(imageKit.mz.wg, System.Text.Encoding.UTF8);
                        tempFiles.Delete();
                    }
                }

                // Indentation changes only whitespace. The readers act only on Element and
                // EndElement nodes, so they pass over it.
                writer.Formatting = System.Xml.Formatting.Indented;
                // The true argument writes standalone="yes" in the XML declaration.
                writer.WriteStartDocument(true);

                //루트 요소를 만듭니다.
                writer.WriteStartElement(UiStrings.bal());

                //기록할 객체의 개수를 얻어옴.
                objectCount = objects.Count;
                // In temp mode, or when imageKit.mz.abp is set, only the objects whose indices are
                // listed in imageKit.mz.ur are written, in the order of that list. Example: ur =
                // [4, 1] writes object 4 and then object 1. Each entry must be a valid index into
                // the object list. An out-of-range entry throws into the outer catch and fails the
                // whole save.
                if ((useTempPath == true) || (imageKit.mz.abp == true)) //목록에 지정된 객체만 Write함.
                {
                    objectCount = imageKit.mz.ur.Count;
                }

                //객체 쓰기에 사용하는 인덱스 초기화.
                int objectIndex = 0;

                for (int index = 0; index < objectCount; index++)
                {
                    if ((useTempPath == true) || (imageKit.mz.abp == true)) //목록에 지정된 객체만 Write함.
                    {
                        // objectIndex indexes the full object list, not the position within
                        // imageKit.mz.ur.
                        objectIndex = imageKit.mz.ur[index];
                    }
                    else
                    {
                        objectIndex = index;
                    }

                    //현재 객체의 타입에 따라 Write 메서드 선택.
                    switch (objects[objectIndex].Kind)
                    {
                        // A Kind not listed in this switch writes nothing and does not fail the
                        // save.
                        case (Gartavan.ImageKit.Win.KindOfEdit.Line): //타입이 라인인 객체의 데이터를 Write

                            // A false return from a per-kind writer means it threw part way
                            // through an object. Ending the root and then the document closes
                            // every element still open, including the half-written object, before
                            // the file is closed and deleted.
                            if (WriteLine(objects[objectIndex]) == false)
                            {
                                writer.WriteEndElement();
                                writer.WriteEndDocument();

                                // Setting failed ends the loop after this object. It also skips
                                // the group section and the success return, so control falls
                                // through to the delete-and-report path.
                                failed = true;
                            }

                            break;
                        // Polyline, Polygon and Pen share one format with a variable number of
                        // points. Only the element name differs, and ReadPolyline accepts all of
                        // them.
                        case (Gartavan.ImageKit.Win.KindOfEdit.Polyline): //타입이 폴리라인인 객체의 데이터를 Write
                        case (Gartavan.ImageKit.Win.KindOfEdit.Polygon): //타입이 폴리곤인 객체의 데이터를 Write
                        case (Gartavan.ImageKit.Win.KindOfEdit.Pen): //타입이 펜라인인 객체의 데이터를 Write

                            // A failure is handled the same way as for Line: open elements are
                            // closed and the save stops.
                            if (WritePolyline(objects[objectIndex], useTempPath) == false)
                            {
                                writer.WriteEndElement();
                                writer.WriteEndDocument();

                                failed = true;
                            }

                            break;
                        // Rectangle, Ellipse, Image and RoundRectangle share the two-point format
                        // that WriteShape writes.
                        case (Gartavan.ImageKit.Win.KindOfEdit.Rectangle): //타입이 사각형인 객체의 데이터를 Write
                        case (Gartavan.ImageKit.Win.KindOfEdit.Ellipse): //타입이 타원형인 객체의 데이터를 Write
                        case (Gartavan.ImageKit.Win.KindOfEdit.Image): //타입이 이미지인 객체의 데이터를 Write
                        case (Gartavan.ImageKit.Win.KindOfEdit.RoundRectangle): //타입이 둥근사각형인 객체의 데이터를 Write

                            if (WriteShape(objects[objectIndex], useTempPath) == false)
                            {
                                writer.WriteEndElement();
                                writer.WriteEndDocument();

                                failed = true;
                            }

                            break;
                        // Text and Stamp share WriteText. Only a Stamp keeps its own alignment.
                        case (Gartavan.ImageKit.Win.KindOfEdit.Text): //타입이 문자열인 객체의 데이터를 Write
                        case (Gartavan.ImageKit.Win.KindOfEdit.Stamp): //타입이 도장인 객체의 데이터를 Write

                            if (WriteText(objects[objectIndex], useTempPath) == false)
                            {
                                writer.WriteEndElement();
                                writer.WriteEndDocument();

                                failed = true;
                            }

                            break;
                    }

                    if (failed)
                    {
                        break;
                    }
                }

                // Groups are written after all objects. On load, every object element before the
                // group list has therefore been read by the time ReadGroups runs.
                if (failed == false)
                {
                    //그룹이 있으면 그룹 내용도 Write함.
                    if ((useTempPath == false) && (imageKit.mz.adg.Count > 0))
                    {
                        // Groups are left out in temp mode. An exception inside WriteGroups is
                        // swallowed, so the objects already written are kept and the root is still
                        // closed below.
                        try
                        {
                            //그룹 구조체 Write 메서드 호출
                            WriteGroups();
                        }
                        catch
                        {
                        }
                    }

                    // WriteEndDocument closes any element WriteGroups left open after an
                    // exception, so the file stays well-formed.
                    writer.WriteEndElement();
                    writer.WriteEndDocument();

                    //List 객체 변수 정리.
                    if (copiedImagePaths.Count != 0)
                    {
                        copiedImagePaths.Clear();
                    }
                    if (duplicateFileNames.Count != 0)
                    {
                        duplicateFileNames.Clear();
                    }
                    if (duplicateCounts.Count != 0)
                    {
                        duplicateCounts.Clear();
                    }

                    // The lists are emptied before returning, so no paths are held between saves.
                    // The finally block still runs and closes the writer.
                    return true;
                }
            }
            catch
            {
                //실패 처리로 이동
            }
            finally
            {
                // The writer is closed on every path, including the success return. The delete
                // below therefore never meets a handle still open through this writer.
                if (writer != null)
                {
                    writer.Close();
                }
            }

            // Reached only when the save failed. The partly written file at filePath is removed,
            // so no truncated document is left there; a failed delete is ignored. In temp mode,
            // the file at imageKit.mz.wg is not touched here.
            try
            {
                if (System.IO.File.Exists(filePath) == true)
                {
                    System.IO.File.Delete(filePath);
                }
            }
            catch
            {
            }

            // The status in imageKit.ou is set in addition to the false return.
            imageKit.ou = (Gartavan.ImageKit.Error.SavedFileNotFound);

            //List 객체 변수 정리.
            if (copiedImagePaths.Count != 0)
            {
                copiedImagePaths.Clear();
            }
            if (duplicateFileNames.Count != 0)
            {
                duplicateFileNames.Clear();
            }
            if (duplicateCounts.Count != 0)
            {
                duplicateCounts.Clear();
            }
            return false;
        }

        //그룹 구조체 Write 메서드
        private void WriteGroups()
        {
            //그룹 항목 요소 이름
            string itemName = "";

            //요소를 만듭니다.
            writer.WriteStartElement(UiStrings.bah());

            //그룹의 총 개수만큼 씀.
            for (int groupIndex = 0; groupIndex < imageKit.mz.adg.Count; groupIndex++)
            {
                // WriteGroups writes imageKit.mz.adg as numbered group elements. Each group holds
                // numbered item elements whose text is one int. Numbering starts at 1 with no
                // gaps, because ReadGroups looks only for the next expected number. Example: adg =
                // [[0, 2], [5]] gives group 1 with items 1 and 2 holding 0 and 2, then group 2
                // with item 1 holding 5.
                writer.WriteStartElement(UiStrings.baf() + (groupIndex + 1).ToString());
                for (int itemIndex = 0; itemIndex < imageKit.mz.adg[groupIndex].Count; itemIndex++)
                {
                    itemName = UiStrings.bag() + System.Convert.ToString(itemIndex + 1);
                    // Items are written in list order, and ReadGroups adds them back in the same
                    // order.
                    writer.WriteElementString(itemName, System.Convert.ToString(imageKit.mz.adg[groupIndex][itemIndex]));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        //라인 객체의 객체 속성 Write 메서드
        private bool WriteLine(Gartavan.ImageKit.Win.EDIT_OBJECT editObject)
        {
            // WriteLine writes one Line element with exactly two points. DrawPoints needs at least
            // two entries, and DashPattern must not be null. Otherwise the call throws, returns
            // false, and the whole save fails with the element left open for WriteDocument to
            // close.
            string dashKey = "";

            try
            {
                if (editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Line)
                {
                    //라인에 대한 XML 네임
                    writer.WriteStartElement(UiStrings.Θ());
                }

                //시작점, 끝점 좌표 Write
                writer.WriteElementString(UiStrings.baa(), System.Convert.ToString(editObject.DrawPoints[0].X));
                // Lines use their own coordinate keys, different from the ones shapes and text
                // use. ReadLine matches the same keys, so writer and reader must change together.
                writer.WriteElementString(UiStrings.bab(), System.Convert.ToString(editObject.DrawPoints[0].Y));
                writer.WriteElementString(UiStrings.bac(), System.Convert.ToString(editObject.DrawPoints[1].X));
                writer.WriteElementString(UiStrings.bad(), System.Convert.ToString(editObject.DrawPoints[1].Y));

                //그리기 브러쉬의 폭을 Write
                writer.WriteElementString(UiStrings.Һ(), System.Convert.ToString(editObject.PenWidth));

                //그리기 브러쉬의 색상 Write
                writer.WriteElementString(UiStrings.ayx(), System.Convert.ToString(editObject.ForeColor.A));
                // Each colour is stored as four separate channels from 0 to 255. The Read methods
                // rebuild it with Color.FromArgb, which throws for any channel outside that range
                // and so fails the load.
                writer.WriteElementString(UiStrings.ayy(), System.Convert.ToString(editObject.ForeColor.R));
                writer.WriteElementString(UiStrings.ayz(), System.Convert.ToString(editObject.ForeColor.G));
                writer.WriteElementString(UiStrings.aza(), System.Convert.ToString(editObject.ForeColor.B));

                //그리기 브러쉬의 색상 투명도 Write
                writer.WriteElementString(UiStrings.azb(), System.Convert.ToString(editObject.ForeColorOpacity));

                //그리기 브러쉬의 Angle
                writer.WriteElementString(UiStrings.Ә(), System.Convert.ToString(editObject.Angle));

                //그리기 브러쉬의 두줄선 속성 Write
                writer.WriteElementString(UiStrings.azk(), System.Convert.ToString(editObject.DoubleLine));
                // Convert.ToString of a bool writes True or False, and Convert.ToBoolean accepts
                // both on load.
                writer.WriteElementString(UiStrings.azl(), System.Convert.ToString(editObject.DoubleLineWidth1));
                writer.WriteElementString(UiStrings.azm(), System.Convert.ToString(editObject.DoubleLineWidth2));

                //그리기 브러쉬의 라인의 대쉬 형태 Write
                writer.WriteElementString(UiStrings.azn(), System.Convert.ToString((int)editObject.DashStyle));

                //그리기 브러쉬의 라인의 대시형태 사용자 지정 패턴 Write
                for (int dashIndex = 0; dashIndex < editObject.DashPattern.Length; dashIndex++)
                {
                    // Dash entries are numbered from 1 in array order. An empty DashPattern writes
                    // none, and the reader then uses the pattern {2, 1}.
                    dashKey = UiStrings.azj() + System.Convert.ToString(dashIndex + 1);
                    writer.WriteElementString(dashKey, System.Convert.ToString(editObject.DashPattern[dashIndex]));
                }

                //그리기 브러쉬의 라인의 시작점 Cap 스타일 Write
                writer.WriteElementString(UiStrings.azo(), System.Convert.ToString((int)editObject.StartLineCap));

                //그리기 브러쉬의 라인의 끝점 Cap 스타일 Write
                writer.WriteElementString(UiStrings.azp(), System.Convert.ToString((int)editObject.EndLineCap));

                //화살표 관련 설정 Write
                writer.WriteElementString(UiStrings.azr(), System.Convert.ToString(editObject.StartArrowCap));
                writer.WriteElementString(UiStrings.azs(), System.Convert.ToString(editObject.StartArrowCapFilled));
                writer.WriteElementString(UiStrings.azt(), System.Convert.ToString(editObject.StartArrowCapSize));
                writer.WriteElementString(UiStrings.azu(), System.Convert.ToString(editObject.EndArrowCap));
                writer.WriteElementString(UiStrings.azv(), System.Convert.ToString(editObject.EndArrowCapFilled));
                writer.WriteElementString(UiStrings.azw(), System.Convert.ToString(editObject.EndArrowCapSize));

                writer.WriteElementString(UiStrings.axn(), System.Convert.ToString(editObject.Notes));

                //라인 요소를 닫음
                writer.WriteEndElement();

                return true;
            }
            catch
            {
                return false;
            }
        }

        //폴리라인, 폴리곤, 펜 객체의 객체 속성 Write 메서드
        private bool WritePolyline(Gartavan.ImageKit.Win.EDIT_OBJECT editObject, bool useTempPath)
        {
            // WritePolyline writes a Polyline, Polygon or Pen element with one numbered X and Y
            // pair per point. When imageKit.mz.adw is set, it also writes the brush settings. If
            // the object has an image file, it copies that file beside the document and stores
            // only the file name. useTempPath selects imageKit.mz.wg instead of imageKit.mz.annotationFileName as
            // the document location.
            string xKey = "";
            string yKey = "";
            string imagePath = "";

            //파일명이 없으면 빈 문자열로 처리
            if (editObject.ImageFileName != null)
            {
                // A null ImageFileName is treated as no image. Every later test only needs to
                // compare with the empty string.
                imagePath = editObject.ImageFileName;
            }

            //파일명 전체의 길이를 얻어옴
            int pathLength = imagePath.Length;
            //파일명 끝의 확장자 표시를 제외함.
            if (((imageKit.mz.adw) && (pathLength > 4)) && (imagePath.Remove(0, pathLength - 4) == UiStrings.ayv()))
            {
                // The last four characters are cut off when they equal UiStrings.ayv(). The Read
                // methods append UiStrings.ayv() to a bare file name again, so the suffix
                // round-trips. Remove(0, pathLength - 4) keeps only the last four characters; for
                // a 10-character path it drops the first 6. The test pathLength > 4 leaves at
                // least one character in front of the suffix.
                imagePath = imagePath.Remove(pathLength - 4);
            }

            // The image is copied into the folder of this path. The same folder decides whether
            // the image counts as already beside the document.
            string documentPath = imageKit.mz.annotationFileName;

            //임시 경로 저장이면 임시 파일 경로를 기준으로 함.
            if (useTempPath == true)
            {
                documentPath = imageKit.mz.wg;
            }

            //XML로 기록할 이미지 파일명과 복사 대상 경로
            string fileName = "";
            string targetPath = "";
            string dashKey = "";

            try
            {
                // The element name follows the Kind. ReadDocument maps each name back to a Kind
                // when loading.
                if (editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Polyline)
                {
                    //폴리라인에 대한 XML 네임
                    writer.WriteStartElement(UiStrings.Κ());
                }
                else if (editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Polygon)
                {
                    //폴리곤에 대한 XML 네임
                    writer.WriteStartElement(UiStrings.Μ());
                }
                else if (editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Pen)
                {
                    //펜에 대한 XML 네임
                    writer.WriteStartElement(UiStrings.Τ());
                }

                //전체 포인터 개수만큼 좌표 Write
                for (int pointIndex = 0; pointIndex < editObject.DrawPoints.Length; pointIndex++)
                {
                    // Points are written as X1, Y1, X2, Y2 and so on. ReadPolyline moves to the
                    // next number only after reading a Y, so an X written after its own Y would be
                    // ignored. Example: a pen with 3 points writes six elements.
                    xKey = UiStrings.azh() + System.Convert.ToString(pointIndex + 1);
                    yKey = UiStrings.azi() + System.Convert.ToString(pointIndex + 1);
                    writer.WriteElementString(xKey, System.Convert.ToString(editObject.DrawPoints[pointIndex].X));
                    writer.WriteElementString(yKey, System.Convert.ToString(editObject.DrawPoints[pointIndex].Y));
                }

                //그리기 브러쉬의 폭을 Write
                writer.WriteElementString(UiStrings.Һ(), System.Convert.ToString(editObject.PenWidth));

                //그리기 브러쉬의 채우기 유무 Write
                writer.WriteElementString(UiStrings.һ(), System.Convert.ToString(editObject.Fill));

                //그리기 브러쉬의 색상 Write
                writer.WriteElementString(UiStrings.ayx(), System.Convert.ToString(editObject.ForeColor.A));
                writer.WriteElementString(UiStrings.ayy(), System.Convert.ToString(editObject.ForeColor.R));
                writer.WriteElementString(UiStrings.ayz(), System.Convert.ToString(editObject.ForeColor.G));
                writer.WriteElementString(UiStrings.aza(), System.Convert.ToString(editObject.ForeColor.B));

                //그리기 브러쉬의 색상 투명도 Write
                writer.WriteElementString(UiStrings.azb(), System.Convert.ToString(editObject.ForeColorOpacity));

                //배경 색상을 Write
                writer.WriteElementString(UiStrings.awp(), System.Convert.ToString(editObject.BackColor.A));
                // Background colour and its opacity are written for all three kinds, whether or
                // not the shape is filled.
                writer.WriteElementString(UiStrings.awq(), System.Convert.ToString(editObject.BackColor.R));
                writer.WriteElementString(UiStrings.awr(), System.Convert.ToString(editObject.BackColor.G));
                writer.WriteElementString(UiStrings.aws(), System.Convert.ToString(editObject.BackColor.B));

                //배경색 투명도 Write
                writer.WriteElementString(UiStrings.awt(), System.Convert.ToString(editObject.BackColorOpacity));

                //그리기 브러쉬의 두줄선 속성 Write
                writer.WriteElementString(UiStrings.azk(), System.Convert.ToString(editObject.DoubleLine));
                writer.WriteElementString(UiStrings.azl(), System.Convert.ToString(editObject.DoubleLineWidth1));
                writer.WriteElementString(UiStrings.azm(), System.Convert.ToString(editObject.DoubleLineWidth2));

                //그리기 브러쉬의 라인의 대쉬 형태 Write
                writer.WriteElementString(UiStrings.azn(), System.Convert.ToString((int)editObject.DashStyle));

                //그리기 브러쉬의 라인의 대시형태 사용자 지정 패턴 Write
                for (int dashIndex = 0; dashIndex < editObject.DashPattern.Length; dashIndex++)
                {
                    dashKey = UiStrings.azj() + System.Convert.ToString(dashIndex + 1);
                    writer.WriteElementString(dashKey, System.Convert.ToString(editObject.DashPattern[dashIndex]));
                }

                //그리기 브러쉬의 라인의 시작점 Cap 스타일 Write
                writer.WriteElementString(UiStrings.azo(), System.Convert.ToString((int)editObject.StartLineCap));

                //그리기 브러쉬의 라인의 끝점 Cap 스타일 Write
                writer.WriteElementString(UiStrings.azp(), System.Convert.ToString((int)editObject.EndLineCap));

                //그리기 브러쉬의 라인의 조인 스타일 Write
                writer.WriteElementString(UiStrings.azq(), System.Convert.ToString((int)editObject.LineJoin));

                //화살표 관련 설정 Write
                writer.WriteElementString(UiStrings.azr(), System.Convert.ToString(editObject.StartArrowCap));
                writer.WriteElementString(UiStrings.azs(), System.Convert.ToString(editObject.StartArrowCapFilled));
                writer.WriteElementString(UiStrings.azt(), System.Convert.ToString(editObject.StartArrowCapSize));
                writer.WriteElementString(UiStrings.azu(), System.Convert.ToString(editObject.EndArrowCap));
                writer.WriteElementString(UiStrings.azv(), System.Convert.ToString(editObject.EndArrowCapFilled));
                writer.WriteElementString(UiStrings.azw(), System.Convert.ToString(editObject.EndArrowCapSize));

                //펜 라인 닫기 유무 Write
                writer.WriteElementString(UiStrings.azx(), System.Convert.ToString(editObject.ClosePenLine));

                //비고 속성을 Write
                writer.WriteElementString(UiStrings.axn(), System.Convert.ToString(editObject.Notes));

                //브러시의 종류의 속성 Write
                if (imageKit.mz.adw)
                {
                    // Brush settings are written only when imageKit.mz.adw is set. The Read
                    // methods apply a non-zero brush kind only under the same setting. Enums are
                    // stored as their int values.
                    writer.WriteElementString(UiStrings.axp(), System.Convert.ToString((int)editObject.BrushKind));
                    writer.WriteElementString(UiStrings.axq(), System.Convert.ToString((int)editObject.HatchStyle));
                    writer.WriteElementString(UiStrings.axr(), System.Convert.ToString(editObject.CustomBrushColor1.A));
                    writer.WriteElementString(UiStrings.axs(), System.Convert.ToString(editObject.CustomBrushColor1.R));
                    writer.WriteElementString(UiStrings.axt(), System.Convert.ToString(editObject.CustomBrushColor1.G));
                    writer.WriteElementString(UiStrings.axu(), System.Convert.ToString(editObject.CustomBrushColor1.B));
                    writer.WriteElementString(UiStrings.axv(), System.Convert.ToString(editObject.CustomBrushColor2.A));
                    writer.WriteElementString(UiStrings.axw(), System.Convert.ToString(editObject.CustomBrushColor2.R));
                    writer.WriteElementString(UiStrings.axx(), System.Convert.ToString(editObject.CustomBrushColor2.G));
                    writer.WriteElementString(UiStrings.axy(), System.Convert.ToString(editObject.CustomBrushColor2.B));
                    writer.WriteElementString(UiStrings.axz(), System.Convert.ToString((int)editObject.LinearGradientMode));

                    //파일경로가 있는 경우만 이미지 파일 처리
                    if (imagePath != "")
                    {
                        //현재 이미지 파일의 파일명을 얻어옴
                        fileName = System.IO.Path.GetFileName(imagePath);

                        //이미지 파일이 문서와 다른 폴더에 있으면 중복 파일명을 확인함
                        if ((imagePath != "") && (string.Compare(System.IO.Path.GetDirectoryName(imagePath), System.IO.Path.GetDirectoryName(documentPath), true) != 0))
                        {
                            //파일명을 List 객체에 추가
                            copiedImagePaths.Add(imagePath);

                            //이전에 기록한 이미지 중 다른 폴더의 동일한 파일명이 있는지 비교하는 루프
                            for (int searchIndex = 0; searchIndex < copiedImagePaths.Count - 1; searchIndex++)
                            {
                                // Duplicate image names are handled as follows. Only images
                                // outside the document's folder are added to copiedImagePaths and
                                // searched; folders are compared ignoring case. The loop stops
                                // before the last entry, which is the path just added. The first
                                // earlier image with the same file name but a different folder
                                // causes a numbered name. An earlier entry from the same folder is
                                // not a clash, because both refer to one copied file. File names
                                // are compared case-sensitively here. Example: images a\p, b\p and
                                // c\p, all named p, saved in that order. The first keeps p. The
                                // second clashes with the first, so p is recorded with count 1 and
                                // the name becomes p, then UiStrings.bai(), then 1 formatted with
                                // UiStrings.baj(), then the extension. The third clashes again and
                                // gets count 2.
                                if ((fileName == System.IO.Path.GetFileName(copiedImagePaths[searchIndex])) && (System.IO.Path.GetDirectoryName(imagePath) != System.IO.Path.GetDirectoryName(copiedImagePaths[searchIndex])))
                                {
                                    //현재의 파일명이 중복 목록의 몇번째인지 나타내는 변수
                                    int nameIndex = 0;

                                    //중복된 이미지 파일명이 처음일때
                                    if (duplicateFileNames.Count == 0)
                                    {
                                        //이미지 파일의 파일명을 List 객체에 추가
                                        duplicateFileNames.Add(System.IO.Path.GetFileName(copiedImagePaths[searchIndex]));

                                        //이미지 파일의 파일명에 대한 중복 순서 번호를 List 객체에 추가
                                        duplicateCounts.Add(1);
                                    }
                                    else //이전에 저장된 중복 파일명과 비교
                                    {
                                        // duplicateFileNames and duplicateCounts are parallel
                                        // lists. The count at an index is how many clashes that
                                        // file name has had so far in this save. nameCount is
                                        // taken before the loop, so an entry appended on the last
                                        // pass is not visited again.
                                        for (int nameCount = duplicateFileNames.Count, countIndex = 0; countIndex < nameCount; countIndex++)
                                        {
                                            //파일명의 위치 순서를 얻어옴
                                            nameIndex = countIndex;

                                            //중복된 파일이 현재의 파일명과 같은것이 있을경우
                                            if (fileName == duplicateFileNames[countIndex])
                                            {
                                                //중복 카운트를 증가시킨 값
                                                int newCount = duplicateCounts[countIndex] + 1;

                                                //List 객체의 현재의 중복순서 번호를 제거하고 1을 더한 변수의 값을 다시 등록
                                                duplicateCounts.RemoveAt(countIndex);
                                                // RemoveAt followed by Insert at the same index
                                                // replaces the count in place, which keeps the two
                                                // lists aligned index for index.
                                                duplicateCounts.Insert(countIndex, newCount);
                                                break;
                                            }

                                            // This test is true only on the last pass without a
                                            // match. That is where a file name not yet in the list
                                            // is recorded with count 1.
                                            if (countIndex == duplicateFileNames.Count - 1)
                                            {
                                                nameIndex = duplicateFileNames.Count;
                                                //이미지 파일의 파일명을 List 객체에 추가
                                                duplicateFileNames.Add(System.IO.Path.GetFileName(copiedImagePaths[searchIndex]));

                                                //이미지 파일의 파일명에 대한 중복 순서 번호를 List 객체에 추가
                                                duplicateCounts.Add(1);
                                            }
                                        }
                                    }

                                    //원본 이미지명에 구분자 + (중복된 순서번호) + 확장자를 붙임
                                    fileName = System.IO.Path.GetFileNameWithoutExtension(fileName) + UiStrings.bai() + duplicateCounts[nameIndex].ToString(UiStrings.baj()) + System.IO.Path.GetExtension(fileName);
                                    // The search ends at the first clash, so a name is numbered at
                                    // most once per object. The name changed just above is used
                                    // both for the copy and for the XML element.
                                    break;
                                }
                            }
                        }

                        //이미지 파일을 XML 파일의 폴더에 복사함
                        try
                        {
                            // The copy target is the document's folder, then UiStrings.ayu(), then
                            // the possibly numbered name. The same name is written to the XML, so
                            // on load the bare name resolves to this copy beside the document.
                            targetPath = System.IO.Path.GetDirectoryName(documentPath) + UiStrings.ayu() + fileName;

                            //원본 파일명과 다른경우에만 복사
                            if (string.Compare(imagePath, targetPath, true) != 0)
                            {
                                // The copy is skipped when source and target are the same path,
                                // ignoring case, because a file cannot be copied onto itself.
                                // Overwrite is true, so any file already at the target is
                                // replaced, including one left by an earlier save. If the copy
                                // fails, the exception is swallowed here and the file name is
                                // still written.
                                System.IO.File.Copy(imagePath, targetPath, true);
                            }
                        }
                        catch
                        {
                        }

                        //이미지 파일명 Write
                        writer.WriteElementString(UiStrings.axo(), fileName);
                    }
                }

                //커브 정확도 Write
                writer.WriteElementString(UiStrings.azy(), System.Convert.ToString(editObject.CurveTension));

                //객체 요소를 닫음
                writer.WriteEndElement();

                // Returning true tells WriteDocument the element was closed. Any exception above
                // returns false with the element still open.
                return true;
            }
            catch
            {
                return false;
            }
        }

        //사각형, 타원, 둥근사각형, 이미지 객체의 객체 속성 Write 메서드
        private bool WriteShape(Gartavan.ImageKit.Win.EDIT_OBJECT editObject, bool useTempPath)
        {
            // WriteShape writes a Rectangle, Ellipse, RoundRectangle or Image element with two
            // corner points. For Image, the referenced file is always copied beside the document;
            // for the other kinds, only when imageKit.mz.adw is set. The file name element is
            // written for every kind, and it is empty when there is no image.
            string imagePath = editObject.ImageFileName;

            //null인 경우는 파일경로가 없는 경우
            if (imagePath == null)
            {
                imagePath = "";
            }

            //파일명 전체의 길이를 얻어옴
            int pathLength = imagePath.Length;
            //파일명 끝의 확장자 표시를 제외함.
            if (editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Image || imageKit.mz.adw)
            {
                // Image objects have the UiStrings.ayv() suffix removed even when imageKit.mz.adw
                // is off, because ReadShape puts the suffix back on every bare file name it loads.
                if (((pathLength > 4)) && (imagePath.Remove(0, pathLength - 4) == UiStrings.ayv()))
                {
                    imagePath = imagePath.Remove(pathLength - 4);
                }
            }

            // In temp mode, the image copy goes beside the temp file instead of the document.
            string documentPath = imageKit.mz.annotationFileName;

            //임시 경로 저장이면 임시 파일 경로를 기준으로 함.
            if (useTempPath == true)
            {
                documentPath = imageKit.mz.wg;
            }

            //XML로 기록할 이미지 파일명과 복사 대상 경로
            string fileName = "";
            string targetPath = "";

            try
            {
                if (editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Rectangle)
                {
                    //직사각형에 대한 XML 네임
                    writer.WriteStartElement(UiStrings.Ο());
                }
                else if (editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Ellipse)
                {
                    //타원에 대한 XML 네임
                    writer.WriteStartElement(UiStrings.Ρ());
                }
                else if (editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.RoundRectangle)
                {
                    //둥근사각형에 대한 XML 네임
                    writer.WriteStartElement(UiStrings.azf());
                }
                else if (editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Image)
                {
                    //현재 이미지 파일의 파일명을 얻어옴
                    fileName = System.IO.Path.GetFileName(imagePath);

                    //이미지 파일이 문서와 다른 폴더에 있으면 중복 파일명을 확인함
                    if (string.Compare(System.IO.Path.GetDirectoryName(imagePath), System.IO.Path.GetDirectoryName(documentPath), true) != 0)
                    {
                        //파일명을 List 객체에 추가
                        copiedImagePaths.Add(imagePath);

                        //이전에 기록한 이미지 중 다른 폴더의 동일한 파일명이 있는지 비교하는 루프
                        for (int searchIndex = 0; searchIndex < copiedImagePaths.Count - 1; searchIndex++)
                        {
                            // This is the same duplicate-name search as in WritePolyline. All
                            // object kinds in one save share copiedImagePaths and both duplicate
                            // lists, so the three copies of this search must number names the same
                            // way.
                            if ((fileName == System.IO.Path.GetFileName(copiedImagePaths[searchIndex])) && (System.IO.Path.GetDirectoryName(imagePath) != System.IO.Path.GetDirectoryName(copiedImagePaths[searchIndex])))
                            {
                                //현재의 파일명이 중복 목록의 몇번째인지 나타내는 변수
                                int nameIndex = 0;

                                //중복된 이미지 파일명이 처음일때
                                if (duplicateFileNames.Count == 0)
                                {
                                    //이미지 파일의 파일명을 List 객체에 추가
                                    duplicateFileNames.Add(System.IO.Path.GetFileName(copiedImagePaths[searchIndex]));

                                    //이미지 파일의 파일명에 대한 중복 순서 번호를 List 객체에 추가
                                    duplicateCounts.Add(1);
                                }
                                else //이전에 저장된 중복 파일명과 비교
                                {
                                    for (int nameCount = duplicateFileNames.Count, countIndex = 0; countIndex < nameCount; countIndex++)
                                    {
                                        //파일명의 위치 순서를 얻어옴
                                        nameIndex = countIndex;

                                        //중복된 파일이 현재의 파일명과 같은것이 있을경우
                                        if (fileName == duplicateFileNames[countIndex])
                                        {
                                            //중복 카운트를 증가시킨 값
                                            int newCount = duplicateCounts[countIndex] + 1;

                                            //List 객체의 현재의 중복순서 번호를 제거하고 1을 더한 변수의 값을 다시 등록
                                            duplicateCounts.RemoveAt(countIndex);
                                            duplicateCounts.Insert(countIndex, newCount);
                                            break;
                                        }

                                        if (countIndex == duplicateFileNames.Count - 1)
                                        {
                                            nameIndex = duplicateFileNames.Count;
                                            //이미지 파일의 파일명을 List 객체에 추가
                                            duplicateFileNames.Add(System.IO.Path.GetFileName(copiedImagePaths[searchIndex]));

                                            //이미지 파일의 파일명에 대한 중복 순서 번호를 List 객체에 추가
                                            duplicateCounts.Add(1);
                                        }
                                    }
                                }

                                //원본 이미지명에 구분자 + (중복된 순서번호) + 확장자를 붙임
                                fileName = System.IO.Path.GetFileNameWithoutExtension(fileName) + UiStrings.bai() + duplicateCounts[nameIndex].ToString(UiStrings.baj()) + System.IO.Path.GetExtension(fileName);
                                break;
                            }
                        }
                    }

                    //이미지 파일을 XML 파일의 폴더에 복사함
                    targetPath = System.IO.Path.GetDirectoryName(documentPath) + UiStrings.ayu() + fileName;

                    //원본 파일명과 다른경우에만 복사
                    if (string.Compare(imagePath, targetPath, true) != 0)
                    {
                        // This copy has no local catch. If it throws, WriteShape returns false and
                        // the whole save fails. The Image start element is written only after the
                        // copy, so that path leaves no Image element open.
                        System.IO.File.Copy(imagePath, targetPath, true);
                    }

                    //이미지 객체에 대한 XML 네임
                    writer.WriteStartElement(UiStrings.azg());
                }

                //시작점, 끝점 좌표 Write
                writer.WriteElementString(UiStrings.Ҳ(), System.Convert.ToString(editObject.DrawPoints[0].X));
                // Shapes and text share one set of coordinate keys, and ReadShape and ReadText
                // match them.
                writer.WriteElementString(UiStrings.ҳ(), System.Convert.ToString(editObject.DrawPoints[0].Y));
                writer.WriteElementString(UiStrings.Ҹ(), System.Convert.ToString(editObject.DrawPoints[1].X));
                writer.WriteElementString(UiStrings.ҹ(), System.Convert.ToString(editObject.DrawPoints[1].Y));

                //그리기 브러쉬의 폭을 Write
                writer.WriteElementString(UiStrings.Һ(), System.Convert.ToString(editObject.PenWidth));

                //그리기 브러쉬의 채우기 유무 Write
                writer.WriteElementString(UiStrings.һ(), System.Convert.ToString(editObject.Fill));

                //그리기 브러쉬의 Angle
                writer.WriteElementString(UiStrings.Ә(), System.Convert.ToString(editObject.Angle));

                //그리기 브러쉬의 색상 Write
                writer.WriteElementString(UiStrings.ayx(), System.Convert.ToString(editObject.ForeColor.A));
                writer.WriteElementString(UiStrings.ayy(), System.Convert.ToString(editObject.ForeColor.R));
                writer.WriteElementString(UiStrings.ayz(), System.Convert.ToString(editObject.ForeColor.G));
                writer.WriteElementString(UiStrings.aza(), System.Convert.ToString(editObject.ForeColor.B));

                //그리기 브러쉬의 색상 투명도 Write
                writer.WriteElementString(UiStrings.azb(), System.Convert.ToString(editObject.ForeColorOpacity));

                //배경 색상을 Write
                writer.WriteElementString(UiStrings.awp(), System.Convert.ToString(editObject.BackColor.A));
                writer.WriteElementString(UiStrings.awq(), System.Convert.ToString(editObject.BackColor.R));
                writer.WriteElementString(UiStrings.awr(), System.Convert.ToString(editObject.BackColor.G));
                writer.WriteElementString(UiStrings.aws(), System.Convert.ToString(editObject.BackColor.B));

                //배경색 투명도 Write
                writer.WriteElementString(UiStrings.awt(), System.Convert.ToString(editObject.BackColorOpacity));

                //그리기 브러쉬의 둥근사각형의 라운드 정도 Write
                writer.WriteElementString(UiStrings.azc(), System.Convert.ToString(editObject.RoundRectangleRadius));

                //종횡비 유지 여부 Write
                writer.WriteElementString(UiStrings.azd(), System.Convert.ToString(editObject.AspectRatio));

                //붙여넣기 이미지 보정 여부 Write
                writer.WriteElementString(UiStrings.aze(), System.Convert.ToString(editObject.RefinePasteImage));

                //비고 속성을 Write
                writer.WriteElementString(UiStrings.axn(), System.Convert.ToString(editObject.Notes));

                //브러시의 종류의 속성 Write
                if (imageKit.mz.adw)
                {
                    // Brush settings are written under the same keys and conditions as in
                    // WritePolyline.
                    writer.WriteElementString(UiStrings.axp(), System.Convert.ToString((int)editObject.BrushKind));
                    writer.WriteElementString(UiStrings.axq(), System.Convert.ToString((int)editObject.HatchStyle));
                    writer.WriteElementString(UiStrings.axr(), System.Convert.ToString(editObject.CustomBrushColor1.A));
                    writer.WriteElementString(UiStrings.axs(), System.Convert.ToString(editObject.CustomBrushColor1.R));
                    writer.WriteElementString(UiStrings.axt(), System.Convert.ToString(editObject.CustomBrushColor1.G));
                    writer.WriteElementString(UiStrings.axu(), System.Convert.ToString(editObject.CustomBrushColor1.B));
                    writer.WriteElementString(UiStrings.axv(), System.Convert.ToString(editObject.CustomBrushColor2.A));
                    writer.WriteElementString(UiStrings.axw(), System.Convert.ToString(editObject.CustomBrushColor2.R));
                    writer.WriteElementString(UiStrings.axx(), System.Convert.ToString(editObject.CustomBrushColor2.G));
                    writer.WriteElementString(UiStrings.axy(), System.Convert.ToString(editObject.CustomBrushColor2.B));
                    writer.WriteElementString(UiStrings.axz(), System.Convert.ToString((int)editObject.LinearGradientMode));

                    //파일경로가 있는 객체 처리
                    if (imagePath != "")
                    {
                        //현재 이미지 파일의 파일명을 얻어옴
                        fileName = System.IO.Path.GetFileName(imagePath);

                        //이미지 파일이 문서와 다른 폴더에 있으면 중복 파일명을 확인함
                        if ((imagePath != "") && (string.Compare(System.IO.Path.GetDirectoryName(imagePath), System.IO.Path.GetDirectoryName(documentPath), true) != 0))
                        {
                            //파일명을 List 객체에 추가
                            copiedImagePaths.Add(imagePath);

                            //이전에 기록한 이미지 중 다른 폴더의 동일한 파일명이 있는지 비교하는 루프
                            for (int searchIndex = 0; searchIndex < copiedImagePaths.Count - 1; searchIndex++)
                            {
                                // This is the same duplicate-name search as in WritePolyline, here
                                // for a brush image.
                                if ((fileName == System.IO.Path.GetFileName(copiedImagePaths[searchIndex])) && (System.IO.Path.GetDirectoryName(imagePath) != System.IO.Path.GetDirectoryName(copiedImagePaths[searchIndex])))
                                {
                                    //현재의 파일명이 중복 목록의 몇번째인지 나타내는 변수
                                    int nameIndex = 0;

                                    //중복된 이미지 파일명이 처음일때
                                    if (duplicateFileNames.Count == 0)
                                    {
                                        //이미지 파일의 파일명을 List 객체에 추가
                                        duplicateFileNames.Add(System.IO.Path.GetFileName(copiedImagePaths[searchIndex]));

                                        //이미지 파일의 파일명에 대한 중복 순서 번호를 List 객체에 추가
                                        duplicateCounts.Add(1);
                                    }
                                    else //이전에 저장된 중복 파일명과 비교
                                    {
                                        for (int nameCount = duplicateFileNames.Count, countIndex = 0; countIndex < nameCount; countIndex++)
                                        {
                                            //파일명의 위치 순서를 얻어옴
                                            nameIndex = countIndex;

                                            //중복된 파일이 현재의 파일명과 같은것이 있을경우
                                            if (fileName == duplicateFileNames[countIndex])
                                            {
                                                //중복 카운트를 증가시킨 값
                                                int newCount = duplicateCounts[countIndex] + 1;

                                                //List 객체의 현재의 중복순서 번호를 제거하고 1을 더한 변수의 값을 다시 등록
                                                duplicateCounts.RemoveAt(countIndex);
                                                duplicateCounts.Insert(countIndex, newCount);
                                                break;
                                            }

                                            if (countIndex == duplicateFileNames.Count - 1)
                                            {
                                                nameIndex = duplicateFileNames.Count;
                                                //이미지 파일의 파일명을 List 객체에 추가
                                                duplicateFileNames.Add(System.IO.Path.GetFileName(copiedImagePaths[searchIndex]));

                                                //이미지 파일의 파일명에 대한 중복 순서 번호를 List 객체에 추가
                                                duplicateCounts.Add(1);
                                            }
                                        }
                                    }

                                    //원본 이미지명에 구분자 + (중복된 순서번호) + 확장자를 붙임
                                    fileName = System.IO.Path.GetFileNameWithoutExtension(fileName) + UiStrings.bai() + duplicateCounts[nameIndex].ToString(UiStrings.baj()) + System.IO.Path.GetExtension(fileName);
                                    break;
                                }
                            }
                        }

                        //이미지 파일을 XML 파일의 폴더에 복사함
                        try
                        {
                            targetPath = System.IO.Path.GetDirectoryName(documentPath) + UiStrings.ayu() + fileName;

                            //원본 파일명과 다른경우에만 복사
                            if (string.Compare(imagePath, targetPath, true) != 0)
                            {
                                System.IO.File.Copy(imagePath, targetPath, true);
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // The file name element is written last and always, even when empty. WritePolyline
                // and WriteText write it only for an object with an image path.
                writer.WriteElementString(UiStrings.axo(), fileName);
                writer.WriteEndElement();

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        //문자열, 도장 객체의 객체 속성 Write 메서드
        private bool WriteText(Gartavan.ImageKit.Win.EDIT_OBJECT editObject, bool useTempPath)
        {
            // WriteText writes a Text or Stamp element. Its foreground colour and opacity use keys
            // of their own, not the ones the other kinds use, and ReadText matches them. Text
            // effect settings are written only when imageKit.mz.aeq is set.
            string imagePath = "";
            if (editObject.ImageFileName != null)
            {
                imagePath = editObject.ImageFileName;
            }

            //파일명 전체의 길이를 얻어옴
            int pathLength = imagePath.Length;
            //파일명 끝의 확장자 표시를 제외함.
            if (((imageKit.mz.adw) && (pathLength > 4)) && (imagePath.Remove(0, pathLength - 4) == UiStrings.ayv()))
            {
                imagePath = imagePath.Remove(pathLength - 4);
            }

            string documentPath = imageKit.mz.annotationFileName;

            //임시 경로 저장이면 임시 파일 경로를 기준으로 함.
            if (useTempPath == true)
            {
                documentPath = imageKit.mz.wg;
            }

            //XML로 기록할 이미지 파일명과 복사 대상 경로
            string fileName = "";
            string targetPath = "";

            try
            {
                if (editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Text)
                {
                    //텍스트에 대한 XML 네임
                    writer.WriteStartElement(UiStrings.Ω());
                }
                else if (editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Stamp)
                {
                    //도장에 대한 XML 네임
                    writer.WriteStartElement(UiStrings.ayt());
                }

                //시작점, 끝점 좌표 Write
                writer.WriteElementString(UiStrings.Ҳ(), System.Convert.ToString(editObject.DrawPoints[0].X));
                writer.WriteElementString(UiStrings.ҳ(), System.Convert.ToString(editObject.DrawPoints[0].Y));
                writer.WriteElementString(UiStrings.Ҹ(), System.Convert.ToString(editObject.DrawPoints[1].X));
                writer.WriteElementString(UiStrings.ҹ(), System.Convert.ToString(editObject.DrawPoints[1].Y));

                //그리기 브러쉬의 폭을 Write
                writer.WriteElementString(UiStrings.Һ(), System.Convert.ToString(editObject.PenWidth));

                //그리기 브러쉬의 채우기 유무 Write
                writer.WriteElementString(UiStrings.һ(), System.Convert.ToString(editObject.Fill));

                //그리기 브러쉬의 Angle
                writer.WriteElementString(UiStrings.Ә(), System.Convert.ToString(editObject.Angle));

                //그리기 브러쉬의 색상 Write
                writer.WriteElementString(UiStrings.ә(), System.Convert.ToString(editObject.ForeColor.A));
                writer.WriteElementString(UiStrings.Ө(), System.Convert.ToString(editObject.ForeColor.R));
                writer.WriteElementString(UiStrings.ө(), System.Convert.ToString(editObject.ForeColor.G));
                writer.WriteElementString(UiStrings.awn(), System.Convert.ToString(editObject.ForeColor.B));

                //그리기 브러쉬의 색상 투명도 Write
                writer.WriteElementString(UiStrings.awo(), System.Convert.ToString(editObject.ForeColorOpacity));

                //배경 색상을 Write
                writer.WriteElementString(UiStrings.awp(), System.Convert.ToString(editObject.BackColor.A));
                writer.WriteElementString(UiStrings.awq(), System.Convert.ToString(editObject.BackColor.R));
                writer.WriteElementString(UiStrings.awr(), System.Convert.ToString(editObject.BackColor.G));
                writer.WriteElementString(UiStrings.aws(), System.Convert.ToString(editObject.BackColor.B));

                //배경색 투명도 Write
                writer.WriteElementString(UiStrings.awt(), System.Convert.ToString(editObject.BackColorOpacity));

                //그리기 브러쉬의 폰트 명칭 Write
                writer.WriteElementString(UiStrings.awu(), System.Convert.ToString(editObject.FontName));

                //그리기 브러쉬의 폰트 크기 Write
                writer.WriteElementString(UiStrings.awv(), System.Convert.ToString(editObject.FontSize));

                //그리기 브러쉬의 폰트 볼드체 적용 Write
                writer.WriteElementString(UiStrings.aww(), System.Convert.ToString(editObject.FontBold));

                //그리기 브러쉬의 폰트 이탤릭체 적용 Write
                writer.WriteElementString(UiStrings.awx(), System.Convert.ToString(editObject.FontItalic));

                //그리기 브러쉬의 폰트 취소선 적용 Write
                writer.WriteElementString(UiStrings.awy(), System.Convert.ToString(editObject.FontStrikeout));

                //그리기 브러쉬의 폰트 밑줄 적용 Write
                writer.WriteElementString(UiStrings.awz(), System.Convert.ToString(editObject.FontUnderline));

                //문자열 내용을 Write
                writer.WriteElementString(UiStrings.axa(), editObject.Text);

                //문자열 세로 쓰기 Write
                writer.WriteElementString(UiStrings.axb(), System.Convert.ToString(editObject.VerticalText));

                //문자열 오른쪽부터 쓰기 Write
                writer.WriteElementString(UiStrings.axc(), System.Convert.ToString(editObject.RightToLeft));

                //도장은 정렬 위치를 기록하고, 문자열은 좌측 상단 정렬로 기록함.
                if (editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Stamp)
                {
                    // A Text object always stores TopLeft, whatever its TextAlign, and ReadText
                    // forces TopLeft for Text too. Only a Stamp's alignment is therefore saved.
                    writer.WriteElementString(UiStrings.axd(), System.Convert.ToString((int)editObject.TextAlign));
                }
                else
                {
                    writer.WriteElementString(UiStrings.axd(), System.Convert.ToString((int)(Gartavan.ImageKit.Win.Align.TopLeft)));
                }

                //문자열 여러줄 Write
                writer.WriteElementString(UiStrings.axe(), System.Convert.ToString(editObject.WordWrap));

                //테두리 적용 Write
                writer.WriteElementString(UiStrings.axf(), System.Convert.ToString(editObject.Border));

                //테두리 색상 Write
                writer.WriteElementString(UiStrings.axg(), System.Convert.ToString(editObject.BorderColor.A));
                writer.WriteElementString(UiStrings.axh(), System.Convert.ToString(editObject.BorderColor.R));
                writer.WriteElementString(UiStrings.axi(), System.Convert.ToString(editObject.BorderColor.G));
                writer.WriteElementString(UiStrings.axj(), System.Convert.ToString(editObject.BorderColor.B));

                //테두리 투명도 Write
                writer.WriteElementString(UiStrings.axk(), System.Convert.ToString(editObject.BorderColorOpacity));

                //테두리 모양 Write
                writer.WriteElementString(UiStrings.axl(), System.Convert.ToString((int)editObject.BorderShape));

                //둥근 사각형 라운드 정도 Write
                writer.WriteElementString(UiStrings.axm(), System.Convert.ToString(editObject.RoundRectangleRadius));

                //비고 속성을 Write
                writer.WriteElementString(UiStrings.axn(), System.Convert.ToString(editObject.Notes));

                //브러시의 종류의 속성 Write
                if (imageKit.mz.adw)
                {
                    // Brush settings are written under the same keys and conditions as in
                    // WritePolyline.
                    writer.WriteElementString(UiStrings.axp(), System.Convert.ToString((int)editObject.BrushKind));
                    writer.WriteElementString(UiStrings.axq(), System.Convert.ToString((int)editObject.HatchStyle));
                    writer.WriteElementString(UiStrings.axr(), System.Convert.ToString(editObject.CustomBrushColor1.A));
                    writer.WriteElementString(UiStrings.axs(), System.Convert.ToString(editObject.CustomBrushColor1.R));
                    writer.WriteElementString(UiStrings.axt(), System.Convert.ToString(editObject.CustomBrushColor1.G));
                    writer.WriteElementString(UiStrings.axu(), System.Convert.ToString(editObject.CustomBrushColor1.B));
                    writer.WriteElementString(UiStrings.axv(), System.Convert.ToString(editObject.CustomBrushColor2.A));
                    writer.WriteElementString(UiStrings.axw(), System.Convert.ToString(editObject.CustomBrushColor2.R));
                    writer.WriteElementString(UiStrings.axx(), System.Convert.ToString(editObject.CustomBrushColor2.G));
                    writer.WriteElementString(UiStrings.axy(), System.Convert.ToString(editObject.CustomBrushColor2.B));
                    writer.WriteElementString(UiStrings.axz(), System.Convert.ToString((int)editObject.LinearGradientMode));

                    //파일경로가 없는 경우는 예외 처리
                    if (imagePath != "")
                    {
                        //현재 이미지 파일의 파일명을 얻어옴
                        fileName = System.IO.Path.GetFileName(imagePath);

                        //이미지 파일이 문서와 다른 폴더에 있으면 중복 파일명을 확인함
                        if ((imagePath != "") && (string.Compare(System.IO.Path.GetDirectoryName(imagePath), System.IO.Path.GetDirectoryName(documentPath), true) != 0))
                        {
                            //파일명을 List 객체에 추가
                            copiedImagePaths.Add(imagePath);

                            //이전에 기록한 이미지 중 다른 폴더의 동일한 파일명이 있는지 비교하는 루프
                            for (int searchIndex = 0; searchIndex < copiedImagePaths.Count - 1; searchIndex++)
                            {
                                if ((fileName == System.IO.Path.GetFileName(copiedImagePaths[searchIndex])) && (System.IO.Path.GetDirectoryName(imagePath) != System.IO.Path.GetDirectoryName(copiedImagePaths[searchIndex])))
                                {
                                    //현재의 파일명이 중복 목록의 몇번째인지 나타내는 변수
                                    int nameIndex = 0;

                                    //중복된 이미지 파일명이 처음일때
                                    if (duplicateFileNames.Count == 0)
                                    {
                                        //이미지 파일의 파일명을 List 객체에 추가
                                        duplicateFileNames.Add(System.IO.Path.GetFileName(copiedImagePaths[searchIndex]));

                                        //이미지 파일의 파일명에 대한 중복 순서 번호를 List 객체에 추가
                                        duplicateCounts.Add(1);
                                    }
                                    else //이전에 저장된 중복 파일명과 비교
                                    {
                                        for (int nameCount = duplicateFileNames.Count, countIndex = 0; countIndex < nameCount; countIndex++)
                                        {
                                            //파일명의 위치 순서를 얻어옴
                                            nameIndex = countIndex;

                                            //중복된 파일이 현재의 파일명과 같은것이 있을경우
                                            if (fileName == duplicateFileNames[countIndex])
                                            {
                                                //중복 카운트를 증가시킨 값
                                                int newCount = duplicateCounts[countIndex] + 1;

                                                //List 객체의 현재의 중복순서 번호를 제거하고 1을 더한 변수의 값을 다시 등록
                                                duplicateCounts.RemoveAt(countIndex);
                                                duplicateCounts.Insert(countIndex, newCount);
                                                break;
                                            }

                                            if (countIndex == duplicateFileNames.Count - 1)
                                            {
                                                nameIndex = duplicateFileNames.Count;
                                                //이미지 파일의 파일명을 List 객체에 추가
                                                duplicateFileNames.Add(System.IO.Path.GetFileName(copiedImagePaths[searchIndex]));

                                                //이미지 파일의 파일명에 대한 중복 순서 번호를 List 객체에 추가
                                                duplicateCounts.Add(1);
                                            }
                                        }
                                    }

                                    //원본 이미지명에 구분자 + (중복된 순서번호) + 확장자를 붙임
                                    fileName = System.IO.Path.GetFileNameWithoutExtension(fileName) + UiStrings.bai() + duplicateCounts[nameIndex].ToString(UiStrings.baj()) + System.IO.Path.GetExtension(fileName);
                                    break;
                                }
                            }
                        }

                        //이미지 파일을 XML 파일의 폴더에 복사함
                        try
                        {
                            // The copy and the name written below follow the same rules as in
                            // WritePolyline.
                            targetPath = System.IO.Path.GetDirectoryName(documentPath) + UiStrings.ayu() + fileName;

                            //원본 파일명과 다른경우에만 복사
                            if (string.Compare(imagePath, targetPath, true) != 0)
                            {
                                System.IO.File.Copy(imagePath, targetPath, true);
                            }
                        }
                        catch
                        {
                        }

                        //이미지 파일명 Write
                        writer.WriteElementString(UiStrings.axo(), fileName);
                    }
                }

                //문자열 효과 속성 Write
                if (imageKit.mz.aeq)
                {
                    //문자열 테두리 Write
                    writer.WriteElementString(UiStrings.aya(), System.Convert.ToString(editObject.TextBorderWidth));

                    // ReadText reads these keys even when imageKit.mz.aeq is off at load time.
                    // There, aeq decides only the end-point sizing.
                    writer.WriteElementString(UiStrings.ayb(), System.Convert.ToString(editObject.TextBorderColor.A));
                    writer.WriteElementString(UiStrings.ayc(), System.Convert.ToString(editObject.TextBorderColor.R));
                    writer.WriteElementString(UiStrings.ayd(), System.Convert.ToString(editObject.TextBorderColor.G));
                    writer.WriteElementString(UiStrings.aye(), System.Convert.ToString(editObject.TextBorderColor.B));

                    //문자열 테두리 투명도 Write
                    writer.WriteElementString(UiStrings.ayf(), System.Convert.ToString(editObject.TextBorderColorOpacity));

                    //문자열 그림자 Write
                    writer.WriteElementString(UiStrings.ayg(), System.Convert.ToString(editObject.TextShadowColor.A));
                    writer.WriteElementString(UiStrings.ayh(), System.Convert.ToString(editObject.TextShadowColor.R));
                    writer.WriteElementString(UiStrings.ayi(), System.Convert.ToString(editObject.TextShadowColor.G));
                    writer.WriteElementString(UiStrings.ayj(), System.Convert.ToString(editObject.TextShadowColor.B));

                    //문자열 그림자 투명도 Write
                    writer.WriteElementString(UiStrings.ayk(), System.Convert.ToString(editObject.TextShadowColorOpacity));

                    //문자열 그림자 오프셋 X,Y Write
                    writer.WriteElementString(UiStrings.ayl(), System.Convert.ToString(editObject.TextShadowOffsetX));
                    writer.WriteElementString(UiStrings.aym(), System.Convert.ToString(editObject.TextShadowOffsetY));

                    //그라디언트 ForeColor2 Write
                    writer.WriteElementString(UiStrings.ayn(), System.Convert.ToString(editObject.ForeColor2.A));
                    writer.WriteElementString(UiStrings.ayo(), System.Convert.ToString(editObject.ForeColor2.R));
                    writer.WriteElementString(UiStrings.ayp(), System.Convert.ToString(editObject.ForeColor2.G));
                    writer.WriteElementString(UiStrings.ayq(), System.Convert.ToString(editObject.ForeColor2.B));

                    //문자열 그라디언트 모드 Write
                    writer.WriteElementString(UiStrings.ayr(), System.Convert.ToString((int)editObject.TextLinearGradientMode));

                    //문자열 그림자 Blur Write
                    writer.WriteElementString(UiStrings.ays(), System.Convert.ToString(editObject.TextShadowBlur));
                }

                // This closes the Text or Stamp element opened at the top.
                writer.WriteEndElement();
                return true;
            }
            catch
            {
                return false;
            }
        }

        ///////////기계에서 읽을 수 있는 객체 파일에서 변경된 현재의 모든 객체를 Read를 하기 위한 구현/////////////

        //기계에서 읽을 수 있는 객체 파일에서 변경된 현재의 모든 객체를 Read를 하기 위한 구현.
        internal bool ReadDocument(string filePath, bool useTempPath, bool keepExisting)
        {
            // ReadDocument is the load entry point. LoadedObjects is replaced on every call, so
            // objects from an earlier load are not kept. The method returns true only when at
            // least one object was read and no per-kind reader failed.
            LoadedObjects = new List<Gartavan.ImageKit.Win.EDIT_OBJECT>();

            //읽기 실패 여부
            bool failed = false;

            // A file that does not exist or malformed XML throws, either here or during Read. The
            // exception ends in the catch that sets NotFoundPmf.
            try
            {
                //XML 파일 read 시스템 생성
                reader = new System.Xml.XmlTextReader(filePath);
                //문서 끝까지 읽음
                while ((failed == false) && reader.Read())
                {
                    // Only start elements are dispatched. Each per-kind reader consumes its
                    // element up to its own end tag, so the outer Read continues with the next
                    // element. The root and any unknown element pass without error, and their
                    // children are visited one by one.
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        //라인 Read 구현
                        if (reader.LocalName.Equals(UiStrings.Θ()))
                        {
                            // A false return from any object reader stops the loop and fails the
                            // whole load. Objects read before it are discarded below.
                            if (ReadLine(Gartavan.ImageKit.Win.KindOfEdit.Line) == false)
                            {
                                failed = true;
                            }
                        }
                        //폴리라인 Read 구현
                        else if (reader.LocalName.Equals(UiStrings.Κ()))
                        {
                            // Polylines resolve a bare image file name against the same document
                            // path as the other kinds, following useTempPath.
                            if (ReadPolyline(Gartavan.ImageKit.Win.KindOfEdit.Polyline, useTempPath) == false)
                            {
                                failed = true;
                            }
                        }
                        //폴리곤 Read 구현
                        else if (reader.LocalName.Equals(UiStrings.Μ()))
                        {
                            if (ReadPolyline(Gartavan.ImageKit.Win.KindOfEdit.Polygon, useTempPath) == false)
                            {
                                failed = true;
                            }
                        }
                        //펜 Read 구현
                        else if (reader.LocalName.Equals(UiStrings.Τ()))
                        {
                            if (ReadPolyline(Gartavan.ImageKit.Win.KindOfEdit.Pen, useTempPath) == false)
                            {
                                failed = true;
                            }
                        }
                        else if (reader.LocalName.Equals(UiStrings.Ο()))
                        {
                            if (ReadShape(Gartavan.ImageKit.Win.KindOfEdit.Rectangle, useTempPath) == false)
                            {
                                failed = true;
                            }
                        }
                        else if (reader.LocalName.Equals(UiStrings.Ρ()))
                        {
                            if (ReadShape(Gartavan.ImageKit.Win.KindOfEdit.Ellipse, useTempPath) == false)
                            {
                                failed = true;
                            }
                        }
                        else if (reader.LocalName.Equals(UiStrings.azf()))
                        {
                            if (ReadShape(Gartavan.ImageKit.Win.KindOfEdit.RoundRectangle, useTempPath) == false)
                            {
                                failed = true;
                            }
                        }
                        //문자열, 도장 Read 구현
                        else if ((reader.LocalName.Equals(UiStrings.Ω())) || (reader.LocalName.Equals(UiStrings.ayt())))
                        {
                            // Both Text and Stamp start tags go to ReadText, which picks the Kind
                            // from the end tag.
                            if (ReadText(useTempPath) == false)
                            {
                                failed = true;
                            }
                        }
                        else if (reader.LocalName.Equals(UiStrings.azg()))
                        {
                            if (ReadShape(Gartavan.ImageKit.Win.KindOfEdit.Image, useTempPath) == false)
                            {
                                failed = true;
                            }
                        }
                        else if (reader.LocalName.Equals(UiStrings.bah()))
                        {
                            //그룹화 Read 구현
                            try
                            {
                                // Group data that cannot be read is ignored and the load goes on.
                                // ReadGroups may already have changed imageKit.mz.adg by the time
                                // it throws.
                                ReadGroups();
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                //읽어들인 객체가 없으면 실패로 처리
                if (LoadedObjects.Count == 0)
                {
                    // A document without any object counts as a failed load, even when it held
                    // groups.
                    failed = true;
                }

                if (failed == false)
                {
                    //기존 객체를 유지하지 않는 경우 기존 객체를 모두 삭제.
                    if (keepExisting == false)
                    {
                        // This runs only after a successful parse. Groups from the file were
                        // already merged into imageKit.mz.adg during the parse, before this call.
                        imageKit.mz.PushUndoState();
                    }

                    imageKit.ou = (Gartavan.ImageKit.Error.NoError);

                    return true;
                }
            }
            catch
            {
                // Any exception while parsing reports NotFoundPmf and returns at once. The finally
                // block still closes the reader.
                imageKit.ou = (Gartavan.ImageKit.Error.NotFoundPmf);

                return false;
            }
            finally
            {
                //Read를 위해 사용한 객체 해제.
                if (reader != null)
                {
                    reader.Close();
                }
            }

            //잘못된 파일의 경우 단순 오류 처리임.
            if (LoadedObjects.Count != 0)
            {
                // After a failed parse, LoadedObjects is left empty, so this path never hands back
                // a partial list.
                LoadedObjects.Clear();
            }

            imageKit.ou = (Gartavan.ImageKit.Error.NotFoundPmf);

            return false;
        }

        //그룹화 Read 구현
        private void ReadGroups()
        {
            //그룹 끝 태그 도달 여부
            bool finished = false;
            //현재 읽을 그룹 번호
            int groupNumber = 1;
            // ReadGroups reads group elements numbered from 1 until the end tag of the group list.
            // Each item value is shifted by imageKit.mz.NumberOfObjects as it stands while
            // reading. Example: with 5 objects already present, a stored item 2 becomes 7. Group
            // and item names are matched only against the next expected number. An element out of
            // sequence is ignored, and so is every later number after such a gap.
            int itemNumber;
            //2차원 그룹 배열 선언
            List<List<int>> groups = new List<List<int>>();
            string groupName = "";
            string itemName = "";

            //그룹 끝 태그를 만날때까지 그룹화 Read 실행
            while (finished == false)
            {
                reader.Read();
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    itemNumber = 1;
                    List<int> group = new List<int>();
                    bool groupFinished = false;

                    groupName = UiStrings.baf() + groupNumber.ToString();
                    if (reader.LocalName.Equals(groupName))
                    {
                        while (groupFinished == false)
                        {
                            reader.Read();
                            if (reader.NodeType == System.Xml.XmlNodeType.Element)
                            {
                                itemName = UiStrings.bag() + itemNumber.ToString();
                                // ReadString leaves the reader on the item's own end tag, not the
                                // group's. The group end test below therefore does not fire early.
                                if (reader.LocalName.Equals(itemName))
                                {
                                    //이미 있는 객체 수만큼 번호를 더함
                                    group.Add(System.Convert.ToInt32(reader.ReadString()) + imageKit.mz.NumberOfObjects);
                                    itemNumber++;
                                }
                            }

                            //그룹 끝태그 처리
                            if ((reader.NodeType == System.Xml.XmlNodeType.EndElement) && (reader.LocalName.Equals(groupName)))
                            {
                                // A group is stored only when its own end tag is reached. The
                                // group counter then moves on to the next number.
                                groups.Add(group);
                                groupNumber++; //다음 그룹을 읽도록 함.
                                groupFinished = true;
                            }
                        }
                    }
                }

                //그룹 목록 끝태그 처리
                if ((reader.NodeType == System.Xml.XmlNodeType.EndElement) && (reader.LocalName.Equals(UiStrings.bah())))
                {
                    //기존 그룹이 없으면 읽은 그룹으로 교체함.
                    if (imageKit.mz.adg.Count == 0)
                    {
                        // When no groups exist yet, the list read here becomes imageKit.mz.adg
                        // itself. Otherwise the groups read here are appended after the existing
                        // ones, and both sets are kept.
                        imageKit.mz.adg = new List<List<int>>();
                        imageKit.mz.adg = groups;
                    }
                    else //기존 그룹이 있으면 읽은 그룹을 추가함.
                    {
                        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
                        {
                            imageKit.mz.adg.Add(groups[groupIndex]);
                        }
                    }

                    finished = true;
                }
            }
        }

        //라인 객체의 객체 속성 Read 메서드
        private bool ReadLine(Gartavan.ImageKit.Win.KindOfEdit kind)
        {
            //임시저장하는 객체 변수의 변수 선언.
            Gartavan.ImageKit.Win.EDIT_OBJECT editObject = default(Gartavan.ImageKit.Win.EDIT_OBJECT);

            //태그 종료 여부 판단 변수 선언
            bool finished = false;

            //객체 좌표
            int startX = 0;
            // ReadLine reads one Line element up to its end tag, which may be the Line tag or
            // UiStrings.bae(). Properties absent from the file keep the defaults set here, such as
            // pen width 1, opacity 100, arrow size 10 and double-line widths 33. Properties a line
            // does not store are set to fixed values, so every field of the struct is defined.
            int endX = 0;
            int startY = 0;
            int endY = 0;

            //객체의 색상 채널 값
            int alpha = 0;
            int red = 0;
            int green = 0;
            int blue = 0;

            //라인의 선굵기
            int penWidth = 1;

            //객체의 회전 Angle
            float angle = 0f;

            //라인의 두줄선 사용 유무
            bool doubleLine = false;

            //색상 투명도
            int foreOpacity = 100;

            //라인의 시작, 끝 Cap 타입
            int startCap = 0;
            int endCap = 0;

            //라인의 대쉬 모양
            int dashStyle = 0;

            //라인의 화살표 설정
            bool startArrow = false;
            bool startArrowFilled = false;
            int startArrowSize = 10;
            bool endArrow = false;
            bool endArrowFilled = false;
            int endArrowSize = 10;

            //객체의 비고 속성
            string notes = "";

            //두줄선 폭
            int doubleLineWidth1 = 33;
            int doubleLineWidth2 = 33;

            //사용자 정의 대쉬 패턴 배열
            List<float> dashPattern = new List<float>();

            //대쉬 패턴 항목 번호
            int dashIndex = 1;
            //대쉬 패턴 항목 태그
            string dashKey = "";

            // Integer fields are converted without a local catch. A non-numeric value makes
            // ReadLine return false and fails the whole load, whereas a bad boolean only falls
            // back to false. Convert parses numbers with the current culture.
            try
            {
                //태그 종료 여부 판단
                while (finished == false)
                {
                    reader.Read();
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        //대쉬 패턴 배열의 현재 항목 태그
                        dashKey = UiStrings.azj() + dashIndex.ToString();

                        //객체의 시작점 x 좌표 Read
                        if (reader.LocalName.Equals(UiStrings.baa()))
                        {
                            // After ReadString, the reader stands on this property's end tag. The
                            // end test below compares only against object tag names, so it passes
                            // over property end tags.
                            startX = System.Convert.ToInt32(reader.ReadString());
                        }
                        //객체의 시작점 y 좌표 Read
                        else if (reader.LocalName.Equals(UiStrings.bab()))
                        {
                            startY = System.Convert.ToInt32(reader.ReadString());
                        }
                        //객체의 끝점 x 좌표 Read
                        else if (reader.LocalName.Equals(UiStrings.bac()))
                        {
                            endX = System.Convert.ToInt32(reader.ReadString());
                        }
                        //객체의 끝점 y 좌표 Read
                        else if (reader.LocalName.Equals(UiStrings.bad()))
                        {
                            endY = System.Convert.ToInt32(reader.ReadString());
                        }
                        //객체의 그리기 브러쉬의 폭을 Read
                        else if (reader.LocalName.Equals(UiStrings.Һ()))
                        {
                            penWidth = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상중 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayx()))
                        {
                            alpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상중 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayy()))
                        {
                            red = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상중 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayz()))
                        {
                            green = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상중 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.aza()))
                        {
                            blue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상 투명도 Read
                        else if (reader.LocalName.Equals(UiStrings.azb()))
                        {
                            foreOpacity = System.Convert.ToInt32(reader.ReadString());
                        }
                        //객체의 Angle Read
                        else if (reader.LocalName.Equals(UiStrings.Ә()))
                        {
                            // Angle is a float written and read with the current culture. A file
                            // moved between cultures with different decimal separators may fail to
                            // convert here.
                            angle = System.Convert.ToSingle(reader.ReadString());
                        }
                        //두줄선 사용 유무 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.azk()))
                        {
                            // A value that is not a recognised boolean leaves false instead of
                            // failing the object.
                            try { doubleLine = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { doubleLine = false; }
                        }
                        //두줄선 선1 폭 Read
                        else if (reader.LocalName.Equals(UiStrings.azl()))
                        {
                            doubleLineWidth1 = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두줄선 선2 폭 Read
                        else if (reader.LocalName.Equals(UiStrings.azm()))
                        {
                            doubleLineWidth2 = System.Convert.ToInt32(reader.ReadString());
                        }
                        //대시의 종류 Read
                        else if (reader.LocalName.Equals(UiStrings.azn()))
                        {
                            dashStyle = System.Convert.ToInt32(reader.ReadString());
                        }
                        //대시 패턴 항목 Read
                        else if (reader.LocalName.Equals(dashKey))
                        {
                            // dashKey holds the next expected number. An entry out of sequence
                            // matches no branch and is skipped, and so is every later entry.
                            dashPattern.Add((float)System.Convert.ToDouble(reader.ReadString()));
                            dashIndex++;
                        }
                        //시작점 Cap 스타일 Read
                        else if (reader.LocalName.Equals(UiStrings.azo()))
                        {
                            startCap = System.Convert.ToInt32(reader.ReadString());
                        }
                        //끝점 Cap 스타일 Read
                        else if (reader.LocalName.Equals(UiStrings.azp()))
                        {
                            endCap = System.Convert.ToInt32(reader.ReadString());
                        }
                        //화살표 타입 Start Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.azr()))
                        {
                            try { startArrow = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { startArrow = false; }
                        }
                        //화살표 채움 Start Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.azs()))
                        {
                            try { startArrowFilled = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { startArrowFilled = false; }
                        }
                        //화살표 크기 Start Read
                        else if (reader.LocalName.Equals(UiStrings.azt()))
                        {
                            startArrowSize = System.Convert.ToInt32(reader.ReadString());
                        }
                        //화살표 타입 End Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.azu()))
                        {
                            try { endArrow = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { endArrow = false; }
                        }
                        //화살표 채움 End Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.azv()))
                        {
                            try { endArrowFilled = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { endArrowFilled = false; }
                        }
                        //화살표 크기 End Read
                        else if (reader.LocalName.Equals(UiStrings.azw()))
                        {
                            endArrowSize = System.Convert.ToInt32(reader.ReadString());
                        }
                        //비고 속성을 Read
                        else if (reader.LocalName.Equals(UiStrings.axn()))
                        {
                            notes = reader.ReadString();
                        }
                    }

                    //라인 끝태그 처리
                    if ((reader.NodeType == System.Xml.XmlNodeType.EndElement) && ((reader.LocalName.Equals(UiStrings.Θ())) || (reader.LocalName.Equals(UiStrings.bae()))))
                    {
                        //타입 할당
                        editObject.Kind = kind;

                        //2개의 포인터를 초기화 할당
                        editObject.DrawPoints = new System.Drawing.Point[2];

                        //포인터의 시작점, 끝점 좌표에 대한 값 할당
                        editObject.DrawPoints[0].X = startX;
                        editObject.DrawPoints[0].Y = startY;
                        editObject.DrawPoints[1].X = endX;
                        editObject.DrawPoints[1].Y = endY;

                        //그리기 브러쉬의 폭을 할당
                        editObject.PenWidth = penWidth;

                        //그리기 브러쉬의 색상에 대한 값 할당
                        editObject.ForeColor = System.Drawing.Color.FromArgb(alpha, red, green, blue);

                        //라인에서 사용하지 않는 속성값 할당
                        editObject.BackColor = System.Drawing.Color.White;
                        editObject.Fill = false;

                        //라인의 Angle 할당
                        editObject.Angle = angle;

                        //그리기 브러쉬의 폰트 속성 할당
                        editObject.FontName = "";
                        editObject.FontSize = 0;
                        editObject.FontBold = false;
                        editObject.FontItalic = false;
                        editObject.FontStrikeout = false;
                        editObject.FontUnderline = false;

                        editObject.Text = "";
                        editObject.VerticalText = false;
                        // Lines store no text settings, so these fields get fixed values.
                        // RightToLeft is set to true for every line read here.
                        editObject.RightToLeft = true;
                        editObject.TextAlign = (Gartavan.ImageKit.Win.Align.Center);

                        //그리기 브러쉬의 이미지 속성 할당
                        editObject.ImageFileName = "";

                        //그리기 브러쉬의 객체 속성 할당
                        editObject.AspectRatio = true;
                        editObject.WordWrap = false;
                        editObject.Border = false;

                        //테두리의 색상 할당
                        editObject.BorderColor = System.Drawing.Color.White;

                        //라인에 두줄선에 대한 속성값 할당
                        editObject.DoubleLine = doubleLine;

                        //객체의 색상 투명도 할당
                        editObject.ForeColorOpacity = foreOpacity;
                        editObject.BackColorOpacity = 100;

                        //테두리의 투명도 할당
                        editObject.BorderColorOpacity = 100;

                        //둥근 사각형 라운드 정도 할당
                        editObject.RoundRectangleRadius = 0;

                        //테두리의 모양 할당
                        editObject.BorderShape = (Gartavan.ImageKit.Win.Shape.Rectangle);

                        // The stored numbers are the DashStyle enum values, from Solid 0 through
                        // Custom 5. Any other number falls back to Solid.
                        switch (dashStyle)
                        {
                            //객체의 라인 대쉬 모양 Style 할당
                            case 0:
                                editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.Solid);
                                break;
                            case 1:
                                editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.Dash);
                                break;
                            case 2:
                                editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.Dot);
                                break;
                            case 3:
                                editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.DashDot);
                                break;
                            case 4:
                                editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.DashDotDot);
                                break;
                            case 5:
                                editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.Custom);
                                break;
                            default:
                                editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.Solid);
                                break;
                        }

                        //객체의 커스텀 대쉬 패턴 할당. XML에 등록된 개수만큼 넣도록함
                        if (dashPattern.Count < 1)
                        {
                            // With no stored dash entries, the pattern becomes {2, 1}. A line
                            // always gets a non-empty pattern after loading.
                            editObject.DashPattern = new float[] { 2f, 1f };
                        }
                        else
                        {
                            editObject.DashPattern = new float[dashPattern.Count];
                            // The entries read are copied in order into a new array of exactly
                            // that length.
                            for (int patternIndex = 0; patternIndex < dashPattern.Count; patternIndex++)
                            {
                                editObject.DashPattern[patternIndex] = dashPattern[patternIndex];
                            }
                        }

                        //Start Line Cap Type 할당
                        switch (startCap)
                        {
                            // Cases 0 to 3 are Flat, Square, Round and Triangle, and the anchor
                            // caps are matched by their enum values. Writers store (int)LineCap,
                            // so every LineCap member reads back as itself. Unknown numbers fall
                            // back to Flat.
                            case 0:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.Flat);
                                break;
                            case 1:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.Square);
                                break;
                            case 2:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.Round);
                                break;
                            case 3:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.Triangle);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.NoAnchor:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.NoAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.SquareAnchor:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.SquareAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.RoundAnchor:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.RoundAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.DiamondAnchor:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.DiamondAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.ArrowAnchor:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.ArrowAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.Custom:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.Custom);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.AnchorMask:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.AnchorMask);
                                break;
                            default:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.Flat);
                                break;
                        }

                        //End Line Cap Type 할당
                        switch (endCap)
                        {
                            case 0:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.Flat);
                                break;
                            case 1:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.Square);
                                break;
                            case 2:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.Round);
                                break;
                            case 3:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.Triangle);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.NoAnchor:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.NoAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.SquareAnchor:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.SquareAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.RoundAnchor:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.RoundAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.DiamondAnchor:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.DiamondAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.ArrowAnchor:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.ArrowAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.Custom:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.Custom);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.AnchorMask:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.AnchorMask);
                                break;
                            default:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.Flat);
                                break;
                        }

                        //라인에서 사용하지 않는 속성값 할당
                        editObject.LineJoin = (System.Drawing.Drawing2D.LineJoin.Bevel);

                        //라인의 화살표 타입 여부에 대한 값 할당
                        editObject.StartArrowCap = startArrow;
                        editObject.StartArrowCapFilled = startArrowFilled;
                        editObject.StartArrowCapSize = startArrowSize;
                        editObject.EndArrowCap = endArrow;
                        editObject.EndArrowCapFilled = endArrowFilled;
                        editObject.EndArrowCapSize = endArrowSize;

                        editObject.ClosePenLine = false;
                        editObject.RefinePasteImage = true;

                        //비고 속성 할당
                        editObject.Notes = notes;

                        //브러시 기본값 할당
                        editObject.BrushKind = (Gartavan.ImageKit.Win.KindOfBrush.Solid);
                        editObject.HatchStyle = (System.Drawing.Drawing2D.HatchStyle.DiagonalCross);
                        editObject.CustomBrushColor1 = System.Drawing.Color.Black;
                        editObject.CustomBrushColor2 = System.Drawing.Color.White;
                        editObject.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;

                        //문자열 효과 기본값 할당
                        editObject.TextBorderWidth = 0;
                        editObject.TextBorderColor = System.Drawing.Color.Black;
                        editObject.TextBorderColorOpacity = 100;
                        editObject.TextShadowColor = System.Drawing.Color.Black;
                        editObject.TextShadowColorOpacity = 100;
                        editObject.TextShadowOffsetX = 0;
                        editObject.TextShadowOffsetY = 0;
                        // Lines store no second gradient colour, so ForeColor2 is set to the same
                        // colour as ForeColor.
                        editObject.ForeColor2 = System.Drawing.Color.FromArgb(alpha, red, green, blue);
                        editObject.TextLinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
                        editObject.TextShadowBlur = 0;

                        //두줄선 폭 할당
                        editObject.DoubleLineWidth1 = doubleLineWidth1;
                        editObject.DoubleLineWidth2 = doubleLineWidth2;

                        editObject.CurveTension = 0;

                        //읽은 객체를 구조체 List에 추가
                        LoadedObjects.Add(editObject);

                        finished = true;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        //폴리라인, 폴리곤, 펜 객체의 객체 속성 Read 메서드
        private bool ReadPolyline(Gartavan.ImageKit.Win.KindOfEdit kind, bool useTempPath)
        {
            //임시저장하는 객체 변수의 변수 선언.
            Gartavan.ImageKit.Win.EDIT_OBJECT editObject = default(Gartavan.ImageKit.Win.EDIT_OBJECT);

            //태그 종료 여부 판단 변수 선언
            bool finished = false;

            //객체 좌표 리스트
            List<int> pointsX = new List<int>();
            // ReadPolyline reads one Polyline, Polygon or Pen element. The Kind comes from the
            // parameter, not from the end tag. Any of four end tags, including UiStrings.azz(),
            // closes the object. Fewer than two points fails the whole load.
            List<int> pointsY = new List<int>();

            //좌표 항목 번호
            int pointIndex = 1;

            string xKey = "";
            string yKey = "";

            //전경 색상 채널
            int foreAlpha = 0;
            int foreRed = 0;
            int foreGreen = 0;
            int foreBlue = 0;

            //배경 색상 채널
            int backAlpha = 0;
            int backRed = 0;
            int backGreen = 0;
            int backBlue = 0;

            //선굵기, 채우기 유무
            int penWidth = 1;
            bool fill = false;

            //객체의 회전 Angle
            float angle = 0f;

            //색상 투명도
            int foreOpacity = 100;
            int backOpacity = 100;

            //라인의 대쉬 모양, Cap, 조인
            int dashStyle = 0;
            int startCap = 0;
            int endCap = 0;
            int lineJoin = 0;

            //라인의 화살표 설정
            bool startArrow = false;
            bool startArrowFilled = false;
            int startArrowSize = 10;
            bool endArrow = false;
            bool endArrowFilled = false;
            int endArrowSize = 10;

            //펜 라인 닫기 유무
            bool closePenLine = false;

            //객체의 비고 속성
            string notes = "";

            //브러시의 종류의 속성 임시 변수
            int brushKind = 0;
            int hatchStyle = 0;
            int brush1Alpha = 255;
            int brush1Red = 0;
            int brush1Green = 0;
            int brush1Blue = 0;
            int brush2Alpha = 255;
            int brush2Red = 255;
            int brush2Green = 255;
            int brush2Blue = 255;
            int gradientMode = 0;

            //이미지 파일 경로
            string imagePath = "";

            //상대 경로의 기준이 되는 문서 경로
            string documentPath = imageKit.mz.annotationFileName;

            //임시 경로 읽기면 임시 파일 경로를 기준으로 함.
            if (useTempPath == true)
            {
                documentPath = imageKit.mz.wg;
            }

            //두줄선 속성
            bool doubleLine = false;
            int doubleLineWidth1 = 33;
            int doubleLineWidth2 = 33;

            //사용자 정의 대쉬 패턴 배열
            List<float> dashPattern = new List<float>();

            //대쉬 패턴 항목 번호
            int dashIndex = 1;
            //대쉬 패턴 항목 태그
            string dashKey = "";

            //커브 정확도
            int curveTension = 0;

            try
            {
                //태그 종료 여부 판단
                while (finished == false)
                {
                    reader.Read();
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        //좌표와 대쉬 패턴의 현재 항목 태그
                        xKey = UiStrings.azh() + pointIndex.ToString();
                        yKey = UiStrings.azi() + pointIndex.ToString();
                        // The keys are rebuilt for each element from the counters, so only the
                        // next expected point and dash numbers can match.
                        dashKey = UiStrings.azj() + dashIndex.ToString();

                        //객체의 x 좌표 Read
                        if (reader.LocalName.Equals(xKey))
                        {
                            // An X value is added without moving to the next number; the following
                            // Y is added and then advances. If pointsY ends up shorter than
                            // pointsX, the copy below throws and the load fails.
                            pointsX.Add(System.Convert.ToInt32(reader.ReadString()));
                        }
                        //객체의 y 좌표 Read
                        else if (reader.LocalName.Equals(yKey))
                        {
                            pointsY.Add(System.Convert.ToInt32(reader.ReadString()));
                            pointIndex++;
                        }
                        //객체의 그리기 브러쉬의 폭을 Read
                        else if (reader.LocalName.Equals(UiStrings.Һ()))
                        {
                            penWidth = System.Convert.ToInt32(reader.ReadString());
                        }
                        //채우기 유무 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.һ()))
                        {
                            try { fill = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { fill = false; }
                        }
                        //색상중 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayx()))
                        {
                            foreAlpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상중 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayy()))
                        {
                            foreRed = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상중 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayz()))
                        {
                            foreGreen = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상중 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.aza()))
                        {
                            foreBlue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상 투명도 Read
                        else if (reader.LocalName.Equals(UiStrings.azb()))
                        {
                            foreOpacity = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경 색상중 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.awp()))
                        {
                            backAlpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경 색상중 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.awq()))
                        {
                            backRed = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경 색상중 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.awr()))
                        {
                            backGreen = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경 색상중 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.aws()))
                        {
                            backBlue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경색 투명도 Read
                        else if (reader.LocalName.Equals(UiStrings.awt()))
                        {
                            backOpacity = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두줄선 사용 유무 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.azk()))
                        {
                            try { doubleLine = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { doubleLine = false; }
                        }
                        //두줄선 선1 폭 Read
                        else if (reader.LocalName.Equals(UiStrings.azl()))
                        {
                            doubleLineWidth1 = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두줄선 선2 폭 Read
                        else if (reader.LocalName.Equals(UiStrings.azm()))
                        {
                            doubleLineWidth2 = System.Convert.ToInt32(reader.ReadString());
                        }
                        //대시의 종류 Read
                        else if (reader.LocalName.Equals(UiStrings.azn()))
                        {
                            dashStyle = System.Convert.ToInt32(reader.ReadString());
                        }
                        //대시 패턴 항목 Read
                        else if (reader.LocalName.Equals(dashKey))
                        {
                            dashPattern.Add((float)System.Convert.ToDouble(reader.ReadString()));
                            dashIndex++;
                        }
                        //시작점 Cap 스타일 Read
                        else if (reader.LocalName.Equals(UiStrings.azo()))
                        {
                            startCap = System.Convert.ToInt32(reader.ReadString());
                        }
                        //끝점 Cap 스타일 Read
                        else if (reader.LocalName.Equals(UiStrings.azp()))
                        {
                            endCap = System.Convert.ToInt32(reader.ReadString());
                        }
                        //라인의 조인 스타일 Read
                        else if (reader.LocalName.Equals(UiStrings.azq()))
                        {
                            lineJoin = System.Convert.ToInt32(reader.ReadString());
                        }
                        //화살표 타입 Start Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.azr()))
                        {
                            try { startArrow = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { startArrow = false; }
                        }
                        //화살표 채움 Start Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.azs()))
                        {
                            try { startArrowFilled = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { startArrowFilled = false; }
                        }
                        //화살표 크기 Start Read
                        else if (reader.LocalName.Equals(UiStrings.azt()))
                        {
                            startArrowSize = System.Convert.ToInt32(reader.ReadString());
                        }
                        //화살표 타입 End Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.azu()))
                        {
                            try { endArrow = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { endArrow = false; }
                        }
                        //화살표 채움 End Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.azv()))
                        {
                            try { endArrowFilled = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { endArrowFilled = false; }
                        }
                        //화살표 크기 End Read
                        else if (reader.LocalName.Equals(UiStrings.azw()))
                        {
                            endArrowSize = System.Convert.ToInt32(reader.ReadString());
                        }
                        //펜 라인 닫기 유무 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.azx()))
                        {
                            try { closePenLine = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { closePenLine = false; }
                        }
                        //비고 속성을 Read
                        else if (reader.LocalName.Equals(UiStrings.axn()))
                        {
                            notes = reader.ReadString();
                        }
                        //이미지 파일 경로 Read
                        else if (reader.LocalName.Equals(UiStrings.axo()))
                        {
                            // The path is kept as stored; it is resolved once the end tag is
                            // reached.
                            imagePath = reader.ReadString();
                        }
                        //브러시의 종류에 대한 Read
                        else if (reader.LocalName.Equals(UiStrings.axp()))
                        {
                            brushKind = System.Convert.ToInt32(reader.ReadString());
                        }
                        //해치 스타일 Read
                        else if (reader.LocalName.Equals(UiStrings.axq()))
                        {
                            // 52 is the highest HatchStyle member, so a larger stored number falls
                            // back to 0.
                            hatchStyle = System.Convert.ToInt32(reader.ReadString());
                            //해치 스타일 범위 초과 처리
                            if (hatchStyle > 52)
                            {
                                hatchStyle = 0;
                            }
                        }
                        //첫번째 브러시 색상의 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axr()))
                        {
                            brush1Alpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //첫번째 브러시 색상의 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axs()))
                        {
                            brush1Red = System.Convert.ToInt32(reader.ReadString());
                        }
                        //첫번째 브러시 색상의 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axt()))
                        {
                            brush1Green = System.Convert.ToInt32(reader.ReadString());
                        }
                        //첫번째 브러시 색상의 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axu()))
                        {
                            brush1Blue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두번째 브러시 색상의 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axv()))
                        {
                            brush2Alpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두번째 브러시 색상의 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axw()))
                        {
                            brush2Red = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두번째 브러시 색상의 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axx()))
                        {
                            brush2Green = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두번째 브러시 색상의 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axy()))
                        {
                            brush2Blue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //그라디언트 모드 Read
                        else if (reader.LocalName.Equals(UiStrings.axz()))
                        {
                            gradientMode = System.Convert.ToInt32(reader.ReadString());
                        }
                        //커브 정확도 Read
                        else if (reader.LocalName.Equals(UiStrings.azy()))
                        {
                            curveTension = System.Convert.ToInt32(reader.ReadString());
                        }
                    }

                    //Polyline 끝태그 처리
                    if ((reader.NodeType == System.Xml.XmlNodeType.EndElement) && ((reader.LocalName.Equals(UiStrings.Κ())) || (reader.LocalName.Equals(UiStrings.azz())) ||
                        (reader.LocalName.Equals(UiStrings.Μ())) || (reader.LocalName.Equals(UiStrings.Τ()))))
                    {
                        //포인터가 2개 미만이면 적용하지 않음
                        if (pointsX.Count < 2)
                        {
                            // Returning false here fails the whole load, not only this object,
                            // because ReadDocument stops on the first false.
                            return false;
                        }
                        //타입 할당
                        editObject.Kind = kind;

                        //포인터 개수만큼 배열 할당
                        editObject.DrawPoints = new System.Drawing.Point[pointsX.Count];

                        //포인터 좌표에 대한 값 할당
                        pointIndex = 0;
                        // pointIndex is reused from 0 as the array index, and each X is paired
                        // with the Y at the same position.
                        for (; pointIndex < pointsX.Count; pointIndex++)
                        {
                            editObject.DrawPoints[pointIndex].X = pointsX[pointIndex];
                            editObject.DrawPoints[pointIndex].Y = pointsY[pointIndex];
                        }

                        //그리기 브러쉬의 색상에 대한 값 할당
                        editObject.ForeColor = System.Drawing.Color.FromArgb(foreAlpha, foreRed, foreGreen, foreBlue);
                        // Color.FromArgb throws for a channel outside 0 to 255, which also fails
                        // the load.
                        editObject.BackColor = System.Drawing.Color.FromArgb(backAlpha, backRed, backGreen, backBlue);

                        //그리기 브러쉬의 폭을 할당
                        editObject.PenWidth = penWidth;
                        //그리기 브러쉬의 채우기 유무 할당
                        editObject.Fill = fill;

                        //Angle 할당
                        editObject.Angle = angle;

                        //그리기 브러쉬의 폰트 속성 할당
                        editObject.FontName = "";
                        editObject.FontSize = 0;
                        editObject.FontBold = false;
                        editObject.FontItalic = false;
                        editObject.FontStrikeout = false;
                        editObject.FontUnderline = false;

                        editObject.Text = "";
                        editObject.VerticalText = false;
                        editObject.RightToLeft = true;
                        editObject.TextAlign = (Gartavan.ImageKit.Win.Align.Center);

                        //그리기 브러쉬의 이미지 속성 할당
                        editObject.ImageFileName = "";

                        //그리기 브러쉬의 객체 속성 할당
                        editObject.AspectRatio = true;
                        editObject.WordWrap = false;
                        editObject.Border = false;

                        editObject.BorderColor = System.Drawing.Color.White;

                        //두줄선에 대한 속성값 할당
                        editObject.DoubleLine = doubleLine;
                        editObject.DoubleLineWidth1 = doubleLineWidth1;
                        editObject.DoubleLineWidth2 = doubleLineWidth2;

                        //객체의 색상 투명도 할당
                        editObject.ForeColorOpacity = foreOpacity;
                        editObject.BackColorOpacity = backOpacity;

                        editObject.BorderColorOpacity = 100;

                        //둥근 사각형 라운드 정도 할당
                        editObject.RoundRectangleRadius = 0;

                        editObject.BorderShape = (Gartavan.ImageKit.Win.Shape.Rectangle); //사각형 모양 할당

                        switch (dashStyle)
                        {
                            //객체의 라인 대쉬 모양 Style 할당
                            case 0:
                                editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.Solid);
                                break;
                            case 1:
                                editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.Dash);
                                break;
                            case 2:
                                editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.Dot);
                                break;
                            case 3:
                                editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.DashDot);
                                break;
                            case 4:
                                editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.DashDotDot);
                                break;
                            case 5:
                                editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.Custom);
                                break;
                            default:
                                editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.Solid);
                                break;
                        }

                        //객체의 커스텀 대쉬 패턴 할당. XML에 등록된 개수만큼 넣도록함
                        if (dashPattern.Count < 1)
                        {
                            editObject.DashPattern = new float[] { 2f, 1f };
                        }
                        else
                        {
                            editObject.DashPattern = new float[dashPattern.Count];
                            for (int patternIndex = 0; patternIndex < dashPattern.Count; patternIndex++)
                            {
                                editObject.DashPattern[patternIndex] = dashPattern[patternIndex];
                            }
                        }

                        //Start Line Cap Type 할당
                        switch (startCap)
                        {
                            case 0:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.Flat);
                                break;
                            case 1:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.Square);
                                break;
                            case 2:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.Round);
                                break;
                            case 3:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.Triangle);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.NoAnchor:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.NoAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.SquareAnchor:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.SquareAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.RoundAnchor:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.RoundAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.DiamondAnchor:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.DiamondAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.ArrowAnchor:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.ArrowAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.Custom:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.Custom);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.AnchorMask:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.AnchorMask);
                                break;
                            default:
                                editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.Flat);
                                break;
                        }

                        //End Line Cap Type 할당
                        switch (endCap)
                        {
                            case 0:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.Flat);
                                break;
                            case 1:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.Square);
                                break;
                            case 2:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.Round);
                                break;
                            case 3:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.Triangle);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.NoAnchor:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.NoAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.SquareAnchor:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.SquareAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.RoundAnchor:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.RoundAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.DiamondAnchor:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.DiamondAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.ArrowAnchor:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.ArrowAnchor);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.Custom:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.Custom);
                                break;
                            case (int)System.Drawing.Drawing2D.LineCap.AnchorMask:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.AnchorMask);
                                break;
                            default:
                                editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.Flat);
                                break;
                        }

                        //Miter, Bevel, Round, MiterClipped 값 할당
                        switch (lineJoin)
                        {
                            // The stored numbers are the LineJoin enum values: Miter 0, Bevel 1,
                            // Round 2 and MiterClipped 3. Unknown numbers fall back to Bevel.
                            case 0:
                                editObject.LineJoin = (System.Drawing.Drawing2D.LineJoin.Miter);
                                break;
                            case 1:
                                editObject.LineJoin = (System.Drawing.Drawing2D.LineJoin.Bevel);
                                break;
                            case 2:
                                editObject.LineJoin = (System.Drawing.Drawing2D.LineJoin.Round);
                                break;
                            case 3:
                                editObject.LineJoin = (System.Drawing.Drawing2D.LineJoin.MiterClipped);
                                break;
                            default:
                                editObject.LineJoin = (System.Drawing.Drawing2D.LineJoin.Bevel);
                                break;
                        }

                        //라인의 화살표 타입 여부에 대한 값 할당
                        editObject.StartArrowCap = startArrow;
                        editObject.StartArrowCapFilled = startArrowFilled;
                        editObject.StartArrowCapSize = startArrowSize;
                        editObject.EndArrowCap = endArrow;
                        editObject.EndArrowCapFilled = endArrowFilled;
                        editObject.EndArrowCapSize = endArrowSize;

                        editObject.ClosePenLine = closePenLine;

                        editObject.RefinePasteImage = true;

                        //비고 속성 할당
                        editObject.Notes = notes;

                        //브러시의 종류가 있는 객체 처리
                        if ((imageKit.mz.adw == true) && (brushKind != 0))
                        {
                            // The brush kind is applied only when imageKit.mz.adw is set and the
                            // stored value is non-zero. Hatch style, brush colours and gradient
                            // mode are assigned either way.
                            editObject.BrushKind = (Gartavan.ImageKit.Win.KindOfBrush)brushKind;
                        }
                        else
                        {
                            editObject.BrushKind = (Gartavan.ImageKit.Win.KindOfBrush.Solid);
                        }

                        editObject.HatchStyle = (System.Drawing.Drawing2D.HatchStyle)hatchStyle;
                        editObject.CustomBrushColor1 = System.Drawing.Color.FromArgb(brush1Alpha, brush1Red, brush1Green, brush1Blue);
                        editObject.CustomBrushColor2 = System.Drawing.Color.FromArgb(brush2Alpha, brush2Red, brush2Green, brush2Blue);
                        editObject.LinearGradientMode = (System.Drawing.Drawing2D.LinearGradientMode)gradientMode;

                        //이미지 파일 경로가 있는 경우만 처리
                        if (imagePath != "")
                        {
                            //파일명만 있는 경우 문서 폴더 기준의 경로로 처리
                            if (imagePath == System.IO.Path.GetFileName(imagePath))
                            {
                                // A stored name with no folder part is resolved in the folder of
                                // the document path, and UiStrings.ayv() is appended back.
                                // Example: a document in folder D with stored name n gives D, then
                                // UiStrings.ayu(), then n, then UiStrings.ayv(). When the document
                                // path has no folder part, the current directory is used. Writers
                                // store only file names, so saved images take this branch.
                                string folder = System.IO.Path.GetDirectoryName(documentPath);
                                if (folder == "")
                                {
                                    folder = System.IO.Directory.GetCurrentDirectory();
                                }
                                imagePath = folder + UiStrings.ayu() + imagePath + UiStrings.ayv();
                            }
                            else //전체 경로로 변환
                            {
                                // A name with a folder part is resolved by Path.GetFullPath,
                                // relative to the current directory, and gets no suffix.
                                imagePath = System.IO.Path.GetFullPath(imagePath);
                            }
                        }
                        else //파일경로가 없는 경우는 예외 처리
                        {
                            imagePath = "";
                        }
                        editObject.ImageFileName = imagePath;

                        //문자열 효과 기본값 할당
                        editObject.TextBorderWidth = 0;
                        editObject.TextBorderColor = System.Drawing.Color.Black;
                        editObject.TextBorderColorOpacity = 100;
                        editObject.TextShadowColor = System.Drawing.Color.Black;
                        editObject.TextShadowColorOpacity = 100;
                        editObject.TextShadowOffsetX = 0;
                        editObject.TextShadowOffsetY = 0;
                        // Polylines store no second gradient colour, so ForeColor2 copies
                        // ForeColor.
                        editObject.ForeColor2 = System.Drawing.Color.FromArgb(foreAlpha, foreRed, foreGreen, foreBlue);
                        editObject.TextLinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
                        editObject.TextShadowBlur = 0;

                        //커브 정확도 할당
                        editObject.CurveTension = curveTension;

                        //읽은 객체를 구조체 List에 추가
                        LoadedObjects.Add(editObject);

                        finished = true;
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        //사각형, 타원, 둥근사각형, 이미지 객체의 객체 속성 Read 메서드
        private bool ReadShape(Gartavan.ImageKit.Win.KindOfEdit kind, bool useTempPath)
        {
            //임시저장하는 객체 변수의 변수 선언.
            Gartavan.ImageKit.Win.EDIT_OBJECT editObject = default(Gartavan.ImageKit.Win.EDIT_OBJECT);

            //태그 종료 여부 판단 변수 선언
            bool finished = false;

            //객체 좌표
            int startX = 0;
            // ReadShape reads one Rectangle, Ellipse, RoundRectangle or Image element. The Kind
            // comes from the parameter, and any of the four end tags closes the object. Properties
            // absent from the file keep the defaults set here, such as AspectRatio false and
            // RefinePasteImage true.
            int startY = 0;
            int endX = 0;
            int endY = 0;

            //전경 색상 채널
            int foreAlpha = 0;
            int foreRed = 0;
            int foreGreen = 0;
            int foreBlue = 0;

            //배경 색상 채널
            int backAlpha = 0;
            int backRed = 0;
            int backGreen = 0;
            int backBlue = 0;

            //선굵기
            int penWidth = 1;

            //채우기 유무
            bool fill = false;
            //객체의 Angle
            float angle = 0f;

            //객체의 이미지 파일명
            string imagePath = "";

            //색상 투명도
            int foreOpacity = 100;
            int backOpacity = 100;

            //둥근 사각형 라운드 정도
            int roundRadius = 0;

            //종횡비 유지 여부
            bool aspectRatio = false;

            //붙여넣기 이미지 보정 여부
            bool refinePasteImage = true;

            //객체의 비고 속성
            string notes = "";

            //브러시의 종류의 속성 임시 변수
            int brushKind = 0;
            int hatchStyle = 0;
            int brush1Alpha = 255;
            int brush1Red = 0;
            int brush1Green = 0;
            int brush1Blue = 0;
            int brush2Alpha = 255;
            int brush2Red = 255;
            int brush2Green = 255;
            int brush2Blue = 255;
            int gradientMode = 0;

            //상대 경로의 기준이 되는 문서 경로
            string documentPath = imageKit.mz.annotationFileName;

            //임시 경로 읽기면 임시 파일 경로를 기준으로 함.
            if (useTempPath == true)
            {
                documentPath = imageKit.mz.wg;
            }

            try
            {
                //태그 종료 여부 판단
                while (finished == false)
                {
                    reader.Read();
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        //값을 사용하지 않는 항목 Read
                        if (reader.LocalName.Equals(UiStrings.ayw()))
                        {
                            // The value is discarded, but it is still converted, so a non-numeric
                            // value fails the load.
                            System.Convert.ToInt32(reader.ReadString());
                        }
                        //객체의 시작점 x 좌표 Read
                        else if (reader.LocalName.Equals(UiStrings.Ҳ()))
                        {
                            startX = System.Convert.ToInt32(reader.ReadString());
                        }
                        //객체의 시작점 y 좌표 Read
                        else if (reader.LocalName.Equals(UiStrings.ҳ()))
                        {
                            startY = System.Convert.ToInt32(reader.ReadString());
                        }
                        //객체의 끝점 x 좌표 Read
                        else if (reader.LocalName.Equals(UiStrings.Ҹ()))
                        {
                            endX = System.Convert.ToInt32(reader.ReadString());
                        }
                        //객체의 끝점 y 좌표 Read
                        else if (reader.LocalName.Equals(UiStrings.ҹ()))
                        {
                            endY = System.Convert.ToInt32(reader.ReadString());
                        }
                        //객체의 그리기 브러쉬의 폭을 Read
                        else if (reader.LocalName.Equals(UiStrings.Һ()))
                        {
                            penWidth = System.Convert.ToInt32(reader.ReadString());
                        }
                        //채우기 유무 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.һ()))
                        {
                            try { fill = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { fill = false; }
                        }
                        //객체의 Angle Read
                        else if (reader.LocalName.Equals(UiStrings.Ә()))
                        {
                            angle = System.Convert.ToSingle(reader.ReadString());
                        }
                        //색상중 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayx()))
                        {
                            foreAlpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상중 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayy()))
                        {
                            foreRed = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상중 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayz()))
                        {
                            foreGreen = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상중 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.aza()))
                        {
                            foreBlue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상 투명도 Read
                        else if (reader.LocalName.Equals(UiStrings.azb()))
                        {
                            foreOpacity = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경 색상중 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.awp()))
                        {
                            backAlpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경 색상중 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.awq()))
                        {
                            backRed = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경 색상중 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.awr()))
                        {
                            backGreen = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경 색상중 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.aws()))
                        {
                            backBlue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경색 투명도 Read
                        else if (reader.LocalName.Equals(UiStrings.awt()))
                        {
                            backOpacity = System.Convert.ToInt32(reader.ReadString());
                        }
                        //둥근 사각형 객체의 라운드 정도
                        else if (reader.LocalName.Equals(UiStrings.azc()))
                        {
                            roundRadius = System.Convert.ToInt32(reader.ReadString());
                        }
                        //이미지 파일 경로 Read
                        else if (reader.LocalName.Equals(UiStrings.axo()))
                        {
                            imagePath = reader.ReadString();
                        }
                        //종횡비 유지 여부 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.azd()))
                        {
                            try { aspectRatio = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { aspectRatio = false; }
                        }
                        //붙여넣기 이미지 보정 여부 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.aze()))
                        {
                            // An unreadable value keeps RefinePasteImage true, matching its
                            // default. The other booleans fall back to false instead.
                            try { refinePasteImage = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { refinePasteImage = true; }
                        }
                        //비고 속성을 Read
                        else if (reader.LocalName.Equals(UiStrings.axn()))
                        {
                            notes = reader.ReadString();
                        }
                        //브러시의 종류에 대한 Read
                        else if (reader.LocalName.Equals(UiStrings.axp()))
                        {
                            brushKind = System.Convert.ToInt32(reader.ReadString());
                        }
                        //해치 스타일 Read
                        else if (reader.LocalName.Equals(UiStrings.axq()))
                        {
                            hatchStyle = System.Convert.ToInt32(reader.ReadString());
                            //해치 스타일 범위 초과 처리
                            if (hatchStyle > 52)
                            {
                                hatchStyle = 0;
                            }
                        }
                        //첫번째 브러시 색상의 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axr()))
                        {
                            brush1Alpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //첫번째 브러시 색상의 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axs()))
                        {
                            brush1Red = System.Convert.ToInt32(reader.ReadString());
                        }
                        //첫번째 브러시 색상의 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axt()))
                        {
                            brush1Green = System.Convert.ToInt32(reader.ReadString());
                        }
                        //첫번째 브러시 색상의 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axu()))
                        {
                            brush1Blue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두번째 브러시 색상의 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axv()))
                        {
                            brush2Alpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두번째 브러시 색상의 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axw()))
                        {
                            brush2Red = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두번째 브러시 색상의 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axx()))
                        {
                            brush2Green = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두번째 브러시 색상의 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axy()))
                        {
                            brush2Blue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //그라디언트 모드 Read
                        else if (reader.LocalName.Equals(UiStrings.axz()))
                        {
                            gradientMode = System.Convert.ToInt32(reader.ReadString());
                        }
                    }

                    //객체 끝태그 처리
                    if ((reader.NodeType == System.Xml.XmlNodeType.EndElement) && ((reader.LocalName.Equals(UiStrings.Ο())) || (reader.LocalName.Equals(UiStrings.azf()) ||
                        (reader.LocalName.Equals(UiStrings.Ρ())) || (reader.LocalName.Equals(UiStrings.azg())))))
                    {
                        //타입 할당
                        editObject.Kind = kind;

                        //그리기 브러쉬의 폭을 할당
                        editObject.PenWidth = penWidth;

                        //그리기 브러쉬의 채우기 유무 할당
                        editObject.Fill = fill;

                        //Angle 할당
                        editObject.Angle = angle;

                        //2개의 포인터를 초기화 할당
                        editObject.DrawPoints = new System.Drawing.Point[2];
                        //포인터의 시작점, 끝점 좌표에 대한 값 할당
                        editObject.DrawPoints[0].X = startX;
                        editObject.DrawPoints[0].Y = startY;
                        editObject.DrawPoints[1].X = endX;
                        editObject.DrawPoints[1].Y = endY;

                        //그리기 브러쉬의 색상에 대한 값 할당
                        editObject.ForeColor = System.Drawing.Color.FromArgb(foreAlpha, foreRed, foreGreen, foreBlue);
                        editObject.BackColor = System.Drawing.Color.FromArgb(backAlpha, backRed, backGreen, backBlue);

                        //객체의 색상 투명도 할당
                        editObject.ForeColorOpacity = foreOpacity;
                        editObject.BackColorOpacity = backOpacity;

                        //둥근 사각형 객체의 라운드 정도 할당
                        editObject.RoundRectangleRadius = roundRadius;

                        //종횡비 유무 속성 할당
                        editObject.AspectRatio = aspectRatio;

                        //그리기 브러쉬의 폰트 속성 할당
                        editObject.FontName = "";
                        editObject.FontSize = 0;
                        editObject.FontBold = false;
                        editObject.FontItalic = false;
                        editObject.FontStrikeout = false;
                        editObject.FontUnderline = false;

                        editObject.Text = "";
                        editObject.VerticalText = false;
                        editObject.RightToLeft = true;
                        editObject.TextAlign = (Gartavan.ImageKit.Win.Align.Center);

                        editObject.WordWrap = false;
                        editObject.Border = false;

                        //테두리의 색상 할당
                        editObject.BorderColor = System.Drawing.Color.White;

                        editObject.BorderColorOpacity = 100;
                        editObject.BorderShape = (Gartavan.ImageKit.Win.Shape.Rectangle);//사각형 모양 할당

                        //라인 속성 기본값 할당
                        editObject.DoubleLine = false;
                        editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.Solid);
                        // Shapes store no dash settings. The pattern is a one-element array
                        // holding 0.
                        editObject.DashPattern = new float[1];
                        editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.NoAnchor);
                        editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.NoAnchor);

                        editObject.LineJoin = (System.Drawing.Drawing2D.LineJoin.Bevel);

                        editObject.StartArrowCap = false;
                        editObject.StartArrowCapFilled = false;
                        editObject.StartArrowCapSize = 10;
                        editObject.EndArrowCap = false;
                        editObject.EndArrowCapFilled = false;
                        editObject.EndArrowCapSize = 10;
                        editObject.ClosePenLine = false;

                        //붙여넣기 이미지 보정 여부 할당
                        editObject.RefinePasteImage = refinePasteImage;

                        //비고 속성 할당
                        editObject.Notes = notes;

                        //브러시의 종류가 있는 객체 처리
                        if ((imageKit.mz.adw == true) && (brushKind != 0))
                        {
                            editObject.BrushKind = (Gartavan.ImageKit.Win.KindOfBrush)brushKind;
                        }
                        else
                        {
                            editObject.BrushKind = (Gartavan.ImageKit.Win.KindOfBrush.Solid);
                        }

                        editObject.HatchStyle = (System.Drawing.Drawing2D.HatchStyle)hatchStyle;
                        editObject.CustomBrushColor1 = System.Drawing.Color.FromArgb(brush1Alpha, brush1Red, brush1Green, brush1Blue);
                        editObject.CustomBrushColor2 = System.Drawing.Color.FromArgb(brush2Alpha, brush2Red, brush2Green, brush2Blue);
                        editObject.LinearGradientMode = (System.Drawing.Drawing2D.LinearGradientMode)gradientMode;

                        //경로명이 있는 파일에 대해서만 올바른 경로 처리
                        if (imagePath != "")
                        {
                            //파일명만 있는 경우 문서 폴더 기준의 경로로 처리
                            if (imagePath == System.IO.Path.GetFileName(imagePath))
                            {
                                // A bare file name is resolved the same way as in ReadPolyline.
                                string folder = System.IO.Path.GetDirectoryName(documentPath);
                                if (folder == "")
                                {
                                    folder = System.IO.Directory.GetCurrentDirectory();
                                }
                                imagePath = folder + UiStrings.ayu() + imagePath + UiStrings.ayv();
                            }
                            else //전체 경로로 변환
                            {
                                imagePath = System.IO.Path.GetFullPath(imagePath);
                            }
                        }
                        else
                        {
                            imagePath = ""; //파일경로가 없는 경우는 예외 처리
                        }
                        editObject.ImageFileName = imagePath;

                        //문자열 효과 기본값 할당
                        editObject.TextBorderWidth = 0;
                        editObject.TextBorderColor = System.Drawing.Color.Black;
                        editObject.TextBorderColorOpacity = 100;
                        editObject.TextShadowColor = System.Drawing.Color.Black;
                        editObject.TextShadowColorOpacity = 100;
                        editObject.TextShadowOffsetX = 0;
                        editObject.TextShadowOffsetY = 0;
                        editObject.ForeColor2 = System.Drawing.Color.FromArgb(foreAlpha, foreRed, foreGreen, foreBlue);
                        editObject.TextLinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
                        editObject.TextShadowBlur = 0;

                        //두줄선 폭 기본값 할당
                        editObject.DoubleLineWidth1 = 33;
                        editObject.DoubleLineWidth2 = 33;

                        editObject.CurveTension = 0;

                        //읽은 객체를 구조체 List에 추가
                        LoadedObjects.Add(editObject);

                        finished = true;
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        //문자열, 도장 객체의 객체 속성 Read 메서드
        private bool ReadText(bool useTempPath)
        {
            //임시저장하는 객체 변수의 변수 선언.
            Gartavan.ImageKit.Win.EDIT_OBJECT editObject = default(Gartavan.ImageKit.Win.EDIT_OBJECT);

            //태그 종료 여부 판단 변수 선언
            bool finished = false;

            //객체 좌표
            int startX = 0;
            // ReadText reads one Text or Stamp element. Unlike ReadShape and ReadPolyline, it
            // picks the Kind from the end tag, raises the pen width to at least 1, may rescale the
            // font size, and recomputes the end point from the measured text when WordWrap is off.
            // Text effect values are applied whether or not imageKit.mz.aeq is set.
            int startY = 0;
            int endX = 0;
            int endY = 0;

            //전경 색상 채널
            int foreAlpha = 0;
            int foreRed = 0;
            int foreGreen = 0;
            int foreBlue = 0;

            //배경 색상 채널
            int backAlpha = 0;
            int backRed = 0;
            int backGreen = 0;
            int backBlue = 0;

            //선굵기
            int penWidth = 1;

            //채우기 유무
            bool fill = false;
            //객체의 Angle
            float angle = 0f;

            //폰트 명칭
            string fontName = "";

            //폰트 크기
            float fontSize = 10f;

            //폰트 볼드체, 이탤릭체, 취소선, 밑줄 적용
            bool fontBold = false;
            bool fontItalic = false;
            bool fontStrikeout = false;
            bool fontUnderline = false;

            //문자열 내용
            string text = "";

            //정렬 값
            int textAlign = 0;

            //세로 쓰기, 오른쪽부터 쓰기, 여러줄
            bool verticalText = false;
            bool rightToLeft = false;
            bool wordWrap = false;

            //테두리 적용
            bool border = false;

            //테두리 모양
            int borderShape = 0;

            //테두리 색상 채널
            int borderAlpha = 0;
            int borderRed = 0;
            int borderGreen = 0;
            int borderBlue = 0;

            //색상 투명도
            int foreOpacity = 100;
            int backOpacity = 100;
            int borderOpacity = 100;

            //객체의 비고 속성
            string notes = "";

            //브러시의 종류의 속성 임시 변수
            int brushKind = 0;
            int hatchStyle = 0;
            int brush1Alpha = 255;
            int brush1Red = 0;
            int brush1Green = 0;
            int brush1Blue = 0;
            int brush2Alpha = 255;
            int brush2Red = 255;
            int brush2Green = 255;
            int brush2Blue = 255;
            int gradientMode = 0;

            //이미지 파일 경로
            string imagePath = "";

            //상대 경로의 기준이 되는 문서 경로
            string documentPath = imageKit.mz.annotationFileName;

            //임시 경로 읽기면 임시 파일 경로를 기준으로 함.
            if (useTempPath == true)
            {
                documentPath = imageKit.mz.wg;
            }

            //테두리 모양 항목을 읽었는지 여부
            bool borderShapeRead = false;

            //둥근 사각형 라운드 정도
            int roundRadius = 0;

            //문자열 테두리
            int textBorderWidth = 0;
            // With no effect elements in the file, the text border and second gradient colour
            // default to opaque white, and the shadow defaults to opaque black.
            int textBorderAlpha = 255;
            int textBorderRed = 255;
            int textBorderGreen = 255;
            int textBorderBlue = 255;
            int textBorderOpacity = 100;

            //문자열 그림자
            int shadowAlpha = 255;
            int shadowRed = 0;
            int shadowGreen = 0;
            int shadowBlue = 0;
            int shadowOpacity = 100;
            int shadowOffsetX = 0;
            int shadowOffsetY = 0;

            //그라디언트 ForeColor2
            int fore2Alpha = 255;
            int fore2Red = 255;
            int fore2Green = 255;
            int fore2Blue = 255;

            //문자열 그라디언트 모드
            int textGradientMode = 0;

            //문자열 그림자 Blur
            int shadowBlur = 0;

            try
            {
                //태그 종료 여부 판단
                while (finished == false)
                {
                    reader.Read();
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        //객체의 시작점 x 좌표 Read
                        if (reader.LocalName.Equals(UiStrings.Ҳ()))
                        {
                            startX = System.Convert.ToInt32(reader.ReadString());
                        }
                        //객체의 시작점 y 좌표 Read
                        else if (reader.LocalName.Equals(UiStrings.ҳ()))
                        {
                            startY = System.Convert.ToInt32(reader.ReadString());
                        }
                        //객체의 끝점 x 좌표 Read
                        else if (reader.LocalName.Equals(UiStrings.Ҹ()))
                        {
                            endX = System.Convert.ToInt32(reader.ReadString());
                        }
                        //객체의 끝점 y 좌표 Read
                        else if (reader.LocalName.Equals(UiStrings.ҹ()))
                        {
                            endY = System.Convert.ToInt32(reader.ReadString());
                        }
                        //객체의 그리기 브러쉬의 폭을 Read
                        else if (reader.LocalName.Equals(UiStrings.Һ()))
                        {
                            penWidth = System.Convert.ToInt32(reader.ReadString());
                            if (penWidth < 1)
                            {
                                // A stored width of 0 or less is raised to 1. This value also
                                // enlarges the computed end point when the border is on.
                                penWidth = 1; //최소 선굵기 보정
                            }
                        }
                        //채우기 유무 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.һ()))
                        {
                            try { fill = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { fill = false; }
                        }
                        //객체의 Angle Read
                        else if (reader.LocalName.Equals(UiStrings.Ә()))
                        {
                            angle = System.Convert.ToSingle(reader.ReadString());
                        }
                        //색상중 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ә()))
                        {
                            foreAlpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상중 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.Ө()))
                        {
                            foreRed = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상중 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ө()))
                        {
                            foreGreen = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상중 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.awn()))
                        {
                            foreBlue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //색상 투명도 Read
                        else if (reader.LocalName.Equals(UiStrings.awo()))
                        {
                            foreOpacity = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경 색상중 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.awp()))
                        {
                            backAlpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경 색상중 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.awq()))
                        {
                            backRed = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경 색상중 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.awr()))
                        {
                            backGreen = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경 색상중 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.aws()))
                        {
                            backBlue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //배경색 투명도 Read
                        else if (reader.LocalName.Equals(UiStrings.awt()))
                        {
                            backOpacity = System.Convert.ToInt32(reader.ReadString());
                        }
                        //폰트 명칭 Read
                        else if (reader.LocalName.Equals(UiStrings.awu()))
                        {
                            fontName = System.Convert.ToString(reader.ReadString());
                        }
                        //폰트 크기 Read
                        else if (reader.LocalName.Equals(UiStrings.awv()))
                        {
                            fontSize = System.Convert.ToSingle(reader.ReadString());
                        }
                        //폰트 볼드체 적용 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.aww()))
                        {
                            try { fontBold = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { fontBold = false; }
                        }
                        //폰트 이탤릭체 적용 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.awx()))
                        {
                            try { fontItalic = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { fontItalic = false; }
                        }
                        //폰트 취소선 적용 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.awy()))
                        {
                            try { fontStrikeout = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { fontStrikeout = false; }
                        }
                        //폰트 밑줄 적용 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.awz()))
                        {
                            try { fontUnderline = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { fontUnderline = false; }
                        }
                        //문자열 내용 Read
                        else if (reader.LocalName.Equals(UiStrings.axa()))
                        {
                            text = System.Convert.ToString(reader.ReadString());
                        }
                        //세로 쓰기 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.axb()))
                        {
                            try { verticalText = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { verticalText = false; }
                        }
                        //오른쪽부터 쓰기 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.axc()))
                        {
                            try { rightToLeft = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { rightToLeft = false; }
                        }
                        //정렬 Read
                        else if (reader.LocalName.Equals(UiStrings.axd()))
                        {
                            textAlign = System.Convert.ToInt32(reader.ReadString());
                        }
                        //여러줄 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.axe()))
                        {
                            try { wordWrap = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { wordWrap = false; }
                        }
                        //테두리 적용 Read -> 변환 실패는 예외 처리
                        else if (reader.LocalName.Equals(UiStrings.axf()))
                        {
                            try { border = System.Convert.ToBoolean(reader.ReadString()); }
                            catch { border = false; }
                        }
                        //테두리 색상의 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axg()))
                        {
                            borderAlpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //테두리 색상의 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axh()))
                        {
                            borderRed = System.Convert.ToInt32(reader.ReadString());
                        }
                        //테두리 색상의 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axi()))
                        {
                            borderGreen = System.Convert.ToInt32(reader.ReadString());
                        }
                        //테두리 색상의 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axj()))
                        {
                            borderBlue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //테두리 투명도 Read
                        else if (reader.LocalName.Equals(UiStrings.axk()))
                        {
                            borderOpacity = System.Convert.ToInt32(reader.ReadString());
                        }
                        //테두리 모양 Read
                        else if (reader.LocalName.Equals(UiStrings.axl()))
                        {
                            borderShape = System.Convert.ToInt32(reader.ReadString());
                            // This records only whether the border-shape element was present. Its
                            // presence decides the font-size rescale below.
                            borderShapeRead = true;
                        }
                        //둥근 사각형 라운드 정도 Read
                        else if (reader.LocalName.Equals(UiStrings.axm()))
                        {
                            roundRadius = System.Convert.ToInt32(reader.ReadString());
                        }
                        //비고 속성을 Read
                        else if (reader.LocalName.Equals(UiStrings.axn()))
                        {
                            notes = reader.ReadString();
                        }
                        //이미지 파일 경로 Read
                        else if (reader.LocalName.Equals(UiStrings.axo()))
                        {
                            imagePath = reader.ReadString();
                        }
                        //브러시의 종류에 대한 Read
                        else if (reader.LocalName.Equals(UiStrings.axp()))
                        {
                            brushKind = System.Convert.ToInt32(reader.ReadString());
                        }
                        //해치 스타일 Read
                        else if (reader.LocalName.Equals(UiStrings.axq()))
                        {
                            hatchStyle = System.Convert.ToInt32(reader.ReadString());
                            //해치 스타일 범위 초과 처리
                            if (hatchStyle > 52)
                            {
                                hatchStyle = 0;
                            }
                        }
                        //첫번째 브러시 색상의 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axr()))
                        {
                            brush1Alpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //첫번째 브러시 색상의 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axs()))
                        {
                            brush1Red = System.Convert.ToInt32(reader.ReadString());
                        }
                        //첫번째 브러시 색상의 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axt()))
                        {
                            brush1Green = System.Convert.ToInt32(reader.ReadString());
                        }
                        //첫번째 브러시 색상의 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axu()))
                        {
                            brush1Blue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두번째 브러시 색상의 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axv()))
                        {
                            brush2Alpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두번째 브러시 색상의 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axw()))
                        {
                            brush2Red = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두번째 브러시 색상의 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axx()))
                        {
                            brush2Green = System.Convert.ToInt32(reader.ReadString());
                        }
                        //두번째 브러시 색상의 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.axy()))
                        {
                            brush2Blue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //그라디언트 모드 Read
                        else if (reader.LocalName.Equals(UiStrings.axz()))
                        {
                            gradientMode = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 테두리 폭 Read
                        else if (reader.LocalName.Equals(UiStrings.aya()))
                        {
                            textBorderWidth = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 테두리 색상의 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayb()))
                        {
                            textBorderAlpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 테두리 색상의 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayc()))
                        {
                            textBorderRed = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 테두리 색상의 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayd()))
                        {
                            textBorderGreen = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 테두리 색상의 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.aye()))
                        {
                            textBorderBlue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 테두리 투명도 Read
                        else if (reader.LocalName.Equals(UiStrings.ayf()))
                        {
                            textBorderOpacity = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 그림자 색상의 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayg()))
                        {
                            shadowAlpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 그림자 색상의 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayh()))
                        {
                            shadowRed = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 그림자 색상의 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayi()))
                        {
                            shadowGreen = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 그림자 색상의 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayj()))
                        {
                            shadowBlue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 그림자 투명도 Read
                        else if (reader.LocalName.Equals(UiStrings.ayk()))
                        {
                            shadowOpacity = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 그림자 오프셋 X Read
                        else if (reader.LocalName.Equals(UiStrings.ayl()))
                        {
                            shadowOffsetX = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 그림자 오프셋 Y Read
                        else if (reader.LocalName.Equals(UiStrings.aym()))
                        {
                            shadowOffsetY = System.Convert.ToInt32(reader.ReadString());
                        }
                        //그라디언트 ForeColor2 알파 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayn()))
                        {
                            fore2Alpha = System.Convert.ToInt32(reader.ReadString());
                        }
                        //그라디언트 ForeColor2 R 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayo()))
                        {
                            fore2Red = System.Convert.ToInt32(reader.ReadString());
                        }
                        //그라디언트 ForeColor2 G 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayp()))
                        {
                            fore2Green = System.Convert.ToInt32(reader.ReadString());
                        }
                        //그라디언트 ForeColor2 B 채널 Read
                        else if (reader.LocalName.Equals(UiStrings.ayq()))
                        {
                            fore2Blue = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 그라디언트 모드 Read
                        else if (reader.LocalName.Equals(UiStrings.ayr()))
                        {
                            textGradientMode = System.Convert.ToInt32(reader.ReadString());
                        }
                        //문자열 그림자 Blur 값 Read
                        else if (reader.LocalName.Equals(UiStrings.ays()))
                        {
                            shadowBlur = System.Convert.ToInt32(reader.ReadString());
                        }
                    }

                    //문자열, 도장 끝태그 처리
                    if ((reader.NodeType == System.Xml.XmlNodeType.EndElement) && ((reader.LocalName.Equals(UiStrings.Ω())) || (reader.LocalName.Equals(UiStrings.ayt()))))
                    {
                        //태그에 따라 타입 할당
                        if (reader.LocalName.Equals(UiStrings.ayt()))
                        {
                            // A Stamp end tag makes the object a Stamp, and the other accepted end
                            // tag makes it a Text, whatever start tag opened it.
                            editObject.Kind = Gartavan.ImageKit.Win.KindOfEdit.Stamp;
                        }
                        else
                        {
                            editObject.Kind = Gartavan.ImageKit.Win.KindOfEdit.Text;
                        }

                        //그리기 브러쉬의 폭을 할당
                        editObject.PenWidth = penWidth;

                        //그리기 브러쉬의 채우기 유무 할당
                        editObject.Fill = fill;

                        //Angle 할당
                        editObject.Angle = angle;

                        //2개의 포인터를 초기화 할당
                        editObject.DrawPoints = new System.Drawing.Point[2];
                        //포인터의 시작점, 끝점 좌표에 대한 값 할당
                        editObject.DrawPoints[0].X = startX;
                        editObject.DrawPoints[0].Y = startY;
                        editObject.DrawPoints[1].X = endX;
                        editObject.DrawPoints[1].Y = endY;

                        //그리기 브러쉬의 색상에 대한 값 할당
                        editObject.ForeColor = System.Drawing.Color.FromArgb(foreAlpha, foreRed, foreGreen, foreBlue);
                        editObject.BackColor = System.Drawing.Color.FromArgb(backAlpha, backRed, backGreen, backBlue);

                        //객체의 색상 투명도 할당
                        editObject.ForeColorOpacity = foreOpacity;
                        editObject.BackColorOpacity = backOpacity;

                        //그리기 브러쉬의 폰트 속성 할당
                        editObject.FontName = fontName;
                        editObject.FontSize = fontSize;

                        //테두리 모양 항목이 없는 문서는 글꼴 크기를 보정함
                        if ((imageKit.mz.abt) && (borderShapeRead == false))
                        {
                            // The multiplier is 4/3 rounded to float. It applies only when
                            // imageKit.mz.abt is set and the element had no border-shape entry.
                            // Example: a stored size of 12 becomes 16.
                            editObject.FontSize = fontSize * 1.3333334f;
                        }

                        editObject.FontBold = fontBold;
                        editObject.FontItalic = fontItalic;
                        editObject.FontStrikeout = fontStrikeout;
                        editObject.FontUnderline = fontUnderline;

                        editObject.Text = text;

                        //도장은 정렬 위치를 할당하고, 문자열은 좌측 상단 정렬로 할당
                        if (editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Stamp)
                        {
                            // Stamp alignment is read through this table by number, not by a cast.
                            // Unknown numbers become Align.None. The table has to agree with the
                            // int values WriteText stores for Align.
                            switch (textAlign)
                            {
                                case 0:
                                    editObject.TextAlign = (Gartavan.ImageKit.Win.Align.None);
                                    break;
                                case 1:
                                    editObject.TextAlign = (Gartavan.ImageKit.Win.Align.Center);
                                    break;
                                case 2:
                                    editObject.TextAlign = (Gartavan.ImageKit.Win.Align.TopLeft);
                                    break;
                                case 3:
                                    editObject.TextAlign = (Gartavan.ImageKit.Win.Align.MiddleLeft);
                                    break;
                                case 4:
                                    editObject.TextAlign = (Gartavan.ImageKit.Win.Align.BottomLeft);
                                    break;
                                case 5:
                                    editObject.TextAlign = (Gartavan.ImageKit.Win.Align.TopCenter);
                                    break;
                                case 6:
                                    editObject.TextAlign = (Gartavan.ImageKit.Win.Align.BottomCenter);
                                    break;
                                case 7:
                                    editObject.TextAlign = (Gartavan.ImageKit.Win.Align.TopRight);
                                    break;
                                case 8:
                                    editObject.TextAlign = (Gartavan.ImageKit.Win.Align.MiddleRight);
                                    break;
                                case 9:
                                    editObject.TextAlign = (Gartavan.ImageKit.Win.Align.BottomRight);
                                    break;
                                default:
                                    editObject.TextAlign = (Gartavan.ImageKit.Win.Align.None);
                                    break;
                            }
                        }
                        else
                        {
                            // Text is always top-left aligned, which matches what WriteText stores
                            // for it.
                            editObject.TextAlign = (Gartavan.ImageKit.Win.Align.TopLeft);
                        }

                        editObject.VerticalText = verticalText;
                        editObject.RightToLeft = rightToLeft;
                        editObject.WordWrap = wordWrap;

                        //테두리 할당
                        editObject.Border = border;

                        //테두리 색상 할당
                        editObject.BorderColor = System.Drawing.Color.FromArgb(borderAlpha, borderRed, borderGreen, borderBlue);

                        //테두리 투명도 할당
                        editObject.BorderColorOpacity = borderOpacity;

                        //테두리의 모양 할당
                        switch (borderShape)
                        {
                            // 1 is RoundRectangle and 2 is Ellipse. 0, and any other number, gives
                            // Rectangle.
                            case 1:
                                editObject.BorderShape = (Gartavan.ImageKit.Win.Shape.RoundRectangle);
                                break;
                            case 2:
                                editObject.BorderShape = (Gartavan.ImageKit.Win.Shape.Ellipse);
                                break;
                            default:
                                editObject.BorderShape = (Gartavan.ImageKit.Win.Shape.Rectangle);
                                break;
                        }

                        //라인 속성 기본값 할당
                        editObject.DoubleLine = false;
                        editObject.DashStyle = (System.Drawing.Drawing2D.DashStyle.Solid);
                        editObject.DashPattern = new float[1];
                        editObject.StartLineCap = (System.Drawing.Drawing2D.LineCap.NoAnchor);
                        editObject.EndLineCap = (System.Drawing.Drawing2D.LineCap.NoAnchor);
                        editObject.LineJoin = (System.Drawing.Drawing2D.LineJoin.Bevel);
                        editObject.StartArrowCap = false;
                        editObject.StartArrowCapFilled = false;
                        editObject.StartArrowCapSize = 10;
                        editObject.EndArrowCap = false;
                        editObject.EndArrowCapFilled = false;
                        editObject.EndArrowCapSize = 10;

                        //둥근 사각형 라운드 정도 할당
                        editObject.RoundRectangleRadius = roundRadius;

                        editObject.ImageFileName = "";
                        editObject.AspectRatio = true;
                        editObject.ClosePenLine = false;
                        editObject.RefinePasteImage = true;

                        //비고 속성 할당
                        editObject.Notes = notes;

                        //여러줄이 아니면 문자열 크기에 맞게 끝점 좌표를 계산함
                        if (!editObject.WordWrap)
                        {
                            // Unless WordWrap is on, the stored end point is replaced by one
                            // computed from the text. The font comes from imageKit.mz.agr, called
                            // with the object's font name, size and style flags and the factor 1d.
                            System.Drawing.Font font = imageKit.mz.GetFont(editObject.FontName, editObject.FontSize, editObject.FontBold, editObject.FontItalic, editObject.FontStrikeout, editObject.FontUnderline, 1d);
                            System.Drawing.SizeF textSize = default(System.Drawing.SizeF);
                            using (System.Drawing.Graphics graphics = imageKit.CreateGraphics())
                            {
                                // MeasureString runs on a Graphics from the control, so the width
                                // depends on that device. The width is truncated to int when it is
                                // added to the start X. Example: start X 100 and a measured width
                                // of 57.8 give an end X of 157.
                                textSize = graphics.MeasureString(editObject.Text, font);
                                editObject.DrawPoints[1].X = (int)(editObject.DrawPoints[0].X + textSize.Width);
                            }
                            // Height is the font's line height times the number of lines, split on
                            // '\n'. Example: font height 20 and three lines add 60 to the start Y.
                            // Empty text still counts as one line.
                            editObject.DrawPoints[1].Y = editObject.DrawPoints[0].Y + font.Height * editObject.Text.Split(new char[] { '\n' }).Length;

                            //테두리 두께만큼 확장
                            if (editObject.Border)
                            {
                                // With a border on, the box grows by the pen width on both axes.
                                // The pen width was already raised to at least 1 when it was read.
                                editObject.DrawPoints[1].X += editObject.PenWidth;
                                editObject.DrawPoints[1].Y += editObject.PenWidth;
                            }

                            //문자열 테두리, 그림자 크기만큼 확장
                            if (imageKit.mz.aeq)
                            {
                                // With imageKit.mz.aeq set, the box also grows by text border
                                // width plus shadow offset plus blur, using the values just read
                                // from the file. Example: border 2, offset 3 and blur 4 widen the
                                // box by 9.
                                editObject.DrawPoints[1].X += textBorderWidth + shadowOffsetX + shadowBlur;
                                editObject.DrawPoints[1].Y += textBorderWidth + shadowOffsetY + shadowBlur;
                            }
                        }

                        //브러시의 종류가 있는 객체 처리
                        if ((imageKit.mz.adw == true) && (brushKind != 0))
                        {
                            editObject.BrushKind = (Gartavan.ImageKit.Win.KindOfBrush)brushKind;
                        }
                        else
                        {
                            editObject.BrushKind = (Gartavan.ImageKit.Win.KindOfBrush.Solid);
                        }

                        editObject.HatchStyle = (System.Drawing.Drawing2D.HatchStyle)hatchStyle;
                        editObject.CustomBrushColor1 = System.Drawing.Color.FromArgb(brush1Alpha, brush1Red, brush1Green, brush1Blue);
                        editObject.CustomBrushColor2 = System.Drawing.Color.FromArgb(brush2Alpha, brush2Red, brush2Green, brush2Blue);
                        editObject.LinearGradientMode = (System.Drawing.Drawing2D.LinearGradientMode)gradientMode;

                        //이미지 파일 경로가 있는 경우만 처리
                        if (imagePath != "")
                        {
                            //파일명만 있는 경우 문서 폴더 기준의 경로로 처리
                            if (imagePath == System.IO.Path.GetFileName(imagePath))
                            {
                                string folder = System.IO.Path.GetDirectoryName(documentPath);
                                if (folder == "")
                                {
                                    folder = System.IO.Directory.GetCurrentDirectory();
                                }
                                imagePath = folder + UiStrings.ayu() + imagePath + UiStrings.ayv();
                            }
                            else //전체 경로로 변환
                            {
                                imagePath = System.IO.Path.GetFullPath(imagePath);
                            }
                        }
                        else //파일경로가 없는 경우는 예외 처리
                        {
                            imagePath = "";
                        }

                        // A bare file name is resolved the same way as in ReadPolyline before it
                        // is stored.
                        editObject.ImageFileName = imagePath;

                        //문자열 효과 속성 할당
                        editObject.TextBorderWidth = textBorderWidth;
                        editObject.TextBorderColor = System.Drawing.Color.FromArgb(textBorderAlpha, textBorderRed, textBorderGreen, textBorderBlue);
                        editObject.TextBorderColorOpacity = textBorderOpacity;
                        editObject.TextShadowColor = System.Drawing.Color.FromArgb(shadowAlpha, shadowRed, shadowGreen, shadowBlue);
                        editObject.TextShadowColorOpacity = shadowOpacity;
                        editObject.TextShadowOffsetX = shadowOffsetX;
                        editObject.TextShadowOffsetY = shadowOffsetY;
                        editObject.ForeColor2 = System.Drawing.Color.FromArgb(fore2Alpha, fore2Red, fore2Green, fore2Blue);
                        editObject.TextLinearGradientMode = (System.Drawing.Drawing2D.LinearGradientMode)textGradientMode;
                        editObject.TextShadowBlur = shadowBlur;

                        //두줄선 폭 기본값 할당
                        editObject.DoubleLineWidth1 = 33;
                        editObject.DoubleLineWidth2 = 33;

                        // Text stores no curve setting, so CurveTension is always 0 here.
                        editObject.CurveTension = 0;

                        //읽은 객체를 구조체 List에 추가
                        LoadedObjects.Add(editObject);

                        finished = true;
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
